/*
 * An axiom stores its name followed by its arguments in data. evaluate defers to the assigned
 * evaluator, and checkSame compares length and every entry in order.
 */
using System;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class Axiom
	{
		public string[] data;
		public AxiomEvaluator evaluator;

		public Axiom (string name, string[] args)
		{
			data = new string[1+args.Length];
			data [0] = name;
			args.CopyTo (data,1);
		}

		public bool evaluate()
		{
			return evaluator.evaluate();
		}

		public bool checkSame(Axiom ax)
		{
			if(ax.data.Length!=data.Length) return false;

			for(int i=0;i<data.Length;i++)
			{
				if(data[i]!=ax.data[i])
					return false;
			}
			return true;
		}
	}
}
