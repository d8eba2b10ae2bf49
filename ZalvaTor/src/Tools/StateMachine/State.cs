namespace ZalvaTor.Tools.StateMachine
{
	/// <summary>
	/// One state of a StateMachine; the machine sets Owner before calling Enter.
	/// </summary>
	public abstract class State<T>
	{
		public T Owner { get; internal set; }

		public virtual void Enter()
		{
		}

		public virtual void Update()
		{
		}
	}
}
