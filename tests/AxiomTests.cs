/*
 * Checks Axiom: evaluate answers through the evaluator that is set, false with a plain
 * AxiomEvaluator and following a ValueAxiomEvaluator's value, which starts true; checkSame holds
 * only for an equal name and equal arguments, and a list of another length fails.
 */
using AssemblyCSharp;
using Xunit;

public class AxiomTests {
	[Fact]
	public void evaluatesThroughItsEvaluator() {
		Axiom axiom = new Axiom ("at", new string[] { "player", "room" });
		axiom.evaluator = new AxiomEvaluator ();
		Assert.False (axiom.evaluate ());

		ValueAxiomEvaluator value = new ValueAxiomEvaluator ();
		axiom.evaluator = value;
		Assert.True (axiom.evaluate ());
		value.value = false;
		Assert.False (axiom.evaluate ());
	}

	[Fact]
	public void checkSameNeedsNameAndEveryArg() {
		Axiom axiom = new Axiom ("at", new string[] { "player", "room" });
		Assert.True (axiom.checkSame (new Axiom ("at", new string[] { "player", "room" })));
		Assert.False (axiom.checkSame (new Axiom ("at", new string[] { "player", "hall" })));
		Assert.False (axiom.checkSame (new Axiom ("in", new string[] { "player", "room" })));
		Assert.False (axiom.checkSame (new Axiom ("at", new string[] { "player" })));
	}
}
