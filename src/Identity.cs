/*
 * Holds the player's profile fields in memory and stores them as a single table in a CandyCaveFile
 * list. The constructor loads the saved table when saving is allowed; otherwise, or when loading
 * throws, it makes a fresh profile with a new GUID and writes it straight away. Setters change a
 * field and set dirty, SaveIfNeeded writes only when dirty, and Save writes nothing and keeps
 * dirty set while canSave is false.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile: GUID, currencies, checkpoint, skintone, settings and flags. Changes mark it dirty;
/// Save writes it to "identity.hex" only while it can save. Identity(false) is a throw-away profile.
/// </summary>
public class Identity
{
	/// <summary>
	/// True only when the constructor had to make a fresh profile.
	/// </summary>
	public bool isNew;

	string filePath;
	bool canSave;
	bool dirty;

	string guid;
	int candy;
	int gems;
	int checkpoint;
	/// <summary>
	/// A fresh profile keeps these defaults for skintone, music and sfx; the other counts and flags
	/// start at zero or false.
	/// </summary>
	float skintone = 0.5f;
	bool musicSetting = true;
	bool sfxSetting = true;
	bool didRequestNotificationPermission;
	bool hasPlayedMultiplayer;
	bool hasRated;
	bool shouldAlwaysNotify;

	public Identity(bool canSave)
	{
		this.canSave = canSave;
		// The path is set even when saving is off, so a later SetCanSave(true) followed by Save
		// writes to it.
		filePath = CandyCave.persistentDataPath + "/identity.hex";
		if (canSave && CandyCaveFile.Exists(filePath)) {
			try {
				// Only the first table is read. A missing key, a value of another type or a broken
				// file throws, is logged and falls through to a fresh profile, which replaces the
				// file when saving is on.
				Load(CandyCaveFile.Load(filePath)[0]);
				return;
			} catch (Exception e) {
				CandyCave.Log("Identity load failed. " + e);
			}
		}
		isNew = true;
		guid = Guid.NewGuid().ToString();
		dirty = true;
		// With canSave false nothing is written and the profile stays dirty.
		SaveIfNeeded();
	}

	void Load(Dictionary<string, object> data)
	{
		// The casts need the exact types Save writes: int counts, a float skintone and bool flags.
		guid = (string)data["guid"];
		candy = (int)data["candy"];
		gems = (int)data["gems"];
		checkpoint = (int)data["checkpoint"];
		skintone = (float)data["skintone"];
		musicSetting = (bool)data["music"];
		sfxSetting = (bool)data["sfx"];
		didRequestNotificationPermission = (bool)data["notificationPermission"];
		hasPlayedMultiplayer = (bool)data["playedMultiplayer"];
		hasRated = (bool)data["rated"];
		shouldAlwaysNotify = (bool)data["alwaysNotify"];
	}

	public void Save()
	{
		if (canSave) {
			Map data = new Map() {
				{ "guid", guid },
				{ "candy", candy },
				{ "gems", gems },
				{ "checkpoint", checkpoint },
				{ "skintone", skintone },
				{ "music", musicSetting },
				{ "sfx", sfxSetting },
				{ "notificationPermission", didRequestNotificationPermission },
				{ "playedMultiplayer", hasPlayedMultiplayer },
				{ "rated", hasRated },
				{ "alwaysNotify", shouldAlwaysNotify }
			};
			CandyCaveFile.Save(filePath, new List<Dictionary<string, object>>() { data });
			// dirty is cleared only after the write returns; a throwing write leaves it set.
			dirty = false;
		}
	}

	public void SaveIfNeeded()
	{
		if (dirty) {
			Save();
		}
	}

	public bool GetCanSave()
	{
		return canSave;
	}

	public void SetCanSave(bool canSave)
	{
		// Neither saves nor touches dirty; changes made while saving was off go out on the next
		// Save.
		this.canSave = canSave;
	}

	public string GetGUID()
	{
		return guid;
	}

	/// <summary>
	/// The GUID's 16 bytes in URL-safe base64, without padding.
	/// </summary>
	public string GetEncodedGUID()
	{
		// Example: 16 bytes give 24 base64 characters ending in '==', trimmed to 22. ToByteArray
		// puts the first three GUID groups in little-endian order, so the bytes do not follow the
		// order of the hex text.
		return Convert.ToBase64String(new Guid(guid).ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	public int GetCandy()
	{
		return candy;
	}

	public void SetCandy(int candy)
	{
		// No range check: any value, negative included, is kept and marked for saving.
		this.candy = candy;
		dirty = true;
	}

	public int GetGems()
	{
		return gems;
	}

	public void SetGems(int gems)
	{
		this.gems = gems;
		dirty = true;
	}

	public int GetCheckpoint()
	{
		return checkpoint;
	}

	public void SetCheckpoint(int checkpoint)
	{
		this.checkpoint = checkpoint;
		dirty = true;
	}

	public float GetSkintone()
	{
		return skintone;
	}

	public void SetSkintone(float skintone)
	{
		this.skintone = skintone;
		dirty = true;
	}

	public bool GetMusicSetting()
	{
		return musicSetting;
	}

	public void SetMusicSetting(bool musicSetting)
	{
		this.musicSetting = musicSetting;
		dirty = true;
	}

	public bool GetSFXSetting()
	{
		return sfxSetting;
	}

	public void SetSFXSetting(bool sfxSetting)
	{
		this.sfxSetting = sfxSetting;
		dirty = true;
	}

	public bool GetDidRequestNotificationPermission()
	{
		return didRequestNotificationPermission;
	}

	public void SetDidRequestNotificationPermission(bool didRequest)
	{
		didRequestNotificationPermission = didRequest;
		dirty = true;
	}

	public bool GetHasPlayedMultiplayer()
	{
		return hasPlayedMultiplayer;
	}

	public void SetHasPlayedMultiplayer(bool hasPlayed)
	{
		hasPlayedMultiplayer = hasPlayed;
		dirty = true;
	}

	public bool GetHasRated()
	{
		return hasRated;
	}

	public void SetHasRated(bool hasRated)
	{
		this.hasRated = hasRated;
		dirty = true;
	}

	public bool GetShouldAlwaysNotify()
	{
		return shouldAlwaysNotify;
	}

	public void SetShouldAlwaysNotify(bool shouldAlwaysNotify)
	{
		this.shouldAlwaysNotify = shouldAlwaysNotify;
		dirty = true;
	}
}
