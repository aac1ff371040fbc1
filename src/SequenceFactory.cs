internal static class SequenceFactory
{
	/// <summary>
	/// Sequence that yields its start value, pi, once. The state follows the iterator pattern:
	/// -2 is a sequence not yet enumerated, 0 an enumerator before its first item, -1 ended.
	/// </summary>
	internal sealed class SequenceSeed : ISequence<int>, ITypedIterator<int>
	{
		public int pi;

		private int state;

		private int current;

		public SequenceSeed(int state)
		{
			this.state = state;
		}

		public ITypedIterator<int> GetEnumerator()
		{
			if (this.state == -2)
			{
				this.state = 0;
				return this;
			}
			return new SequenceFactory.SequenceSeed(0)
			{
				pi = this.pi
			};
		}

		public IIterator GetIterator()
		{
			return this.GetEnumerator();
		}

		public bool MoveNext()
		{
			if (this.state != 0)
			{
				return false;
			}
			this.state = -1;
			this.current = this.pi;
			return true;
		}

		public int GetCurrent()
		{
			return this.current;
		}

		object IIterator.GetCurrent()
		{
			return this.current;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		public void ResetState()
		{
			this.state = -1;
		}
	}
}
