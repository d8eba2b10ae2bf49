namespace ZalvaTor.Tools.StateMachine
{
	/// <summary>
	/// Runs one state at a time for its owner and remembers the state before it.
	/// </summary>
	public class StateMachine<T>
	{
		private readonly T owner;
		private State<T> currentState;
		private State<T> previousState;

		public StateMachine(T owner)
		{
			this.owner = owner;
		}

		public void ChangeState(State<T> state)
		{
			previousState = currentState;
			currentState = state;

			state.Owner = owner;
			state.Enter();
		}

		/// <summary>
		/// Returns to the same state instance that ran before the current one and enters it again.
		/// </summary>
		public void ChangeToPreviousState()
		{
			ChangeState(previousState);
		}

		public void Update()
		{
			if (currentState != null)
			{
				currentState.Update();
			}
		}
	}
}
