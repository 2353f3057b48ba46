/*
 * Wraps one StringBuilder that is reused across calls. S clears it and starts new text, A appends,
 * and each returns this so calls chain: S("HP ").A(75) gives "HP 75". ToString still builds a new
 * string each time.
 */
using System.Text;

namespace Battle_Royale
{
	// Reusable text buffer for UI labels that change every frame.
	public class StringFast
	{
		private readonly StringBuilder sb;

		public StringFast(int capacity)
		{
			sb = new StringBuilder(capacity);
		}

		public StringFast S(string val) { sb.Clear().Append(val); return this; }
		public StringFast S(int val) { sb.Clear().Append(val); return this; }
		public StringFast A(string val) { sb.Append(val); return this; }
		public StringFast A(int val) { sb.Append(val); return this; }

		public StringFast Clear()
		{
			sb.Clear();
			return this;
		}

		public override string ToString()
		{
			return sb.ToString();
		}
	}
}
