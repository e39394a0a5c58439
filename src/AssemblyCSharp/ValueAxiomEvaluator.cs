namespace AssemblyCSharp
{
	public class ValueAxiomEvaluator
	{
		public bool value = true;
		public ValueAxiomEvaluator ()
		{
		}
		/// <summary>
		/// Returns the stored flag, true unless changed.
		/// </summary>
		public bool evaluate()
		{
			return value;
		}
	}
}
