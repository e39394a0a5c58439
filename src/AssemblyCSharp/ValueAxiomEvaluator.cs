/*
 * Evaluates to its value field, which is true unless changed.
 */
namespace AssemblyCSharp
{
	public class ValueAxiomEvaluator : AxiomEvaluator
	{
		public bool value = true;
		public ValueAxiomEvaluator ()
		{
		}
		public override bool evaluate()
		{
			return value;
		}
	}
}
