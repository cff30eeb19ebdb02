using UnityEngine;

public class StateMachine
{
	
	/*
	 * The state machine is driven off of a steps variable that 
	 * is incremented every step regardless. Step methods are
	 * used to determine looping animations and to determine next states.
	 */
	 
	// steps is compared to target.
	// when steps is greater than target, the state is transitioned
	long steps = 0;
	long target = 0;

	// k is the number of steps to a second of delay, as in TakeAction's example.
	float k = 30f;
	
	int state;
	
	int size;
	System.Func<float>[] actions;
	public StateMachine (int size)
	{
		this.size = size;
		// Three blocks of size entries: action at s, onEnter at size+s, onExit at 2*size+s. With
		// size 4, state 1 uses 1, 5 and 9.
		actions = new System.Func<float>[3*size];
	}
	
	public void AddState(int s, System.Func<float> onEnter, System.Func<float> action, System.Func<float> onExit=null)
	{
		int i = s;
		actions[i] = action;
		actions[size+i] = onEnter;
		actions[size+size+i] = onExit;
	}
	
	public void TakeAction(int index)
	{
		float dt = actions[index].Invoke();
		if(dt >= 0.0) { 
			// The returned delay is scaled by k. With dt 2, k 30 and steps 10, the target becomes
			// 71. A negative dt leaves target unchanged.
			target = steps+1+(long)(dt*k);
		}
	}
	
	public float ChangeState(int newState)
	{
		// Invoke exit method and then enter method.
		int enterIndex = size+newState;
		// The exit index is taken from the old state before it is overwritten.
		int exitIndex = size+size+state;
		
		state = newState;
		if(actions[exitIndex] != null) {
			actions[exitIndex].Invoke();
		}
		
		// onEnter runs through TakeAction, so its return value schedules the first action.
		TakeAction(enterIndex);
		return -1.0f;
	}
	
	public void SyncState(int newState)
	{
		if(state != newState) {
			ChangeState(newState);
		}
	}

	public void Step()
	{
		// Don't return ever so we can update other things.
		
		if (steps >= target) {
			TakeAction(state);
		}
		
		steps++;
	}
}
