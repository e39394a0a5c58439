/*
 * Base evaluator that returns false; subclasses override evaluate.
 */
namespace AssemblyCSharp
{
	public class AxiomEvaluator
	{
		public AxiomEvaluator ()
		{
		}

		public virtual bool evaluate()
		{
			return false;
		}
	}
}
