/*
 * Checks the pure star map rules: colour conversion from HSV and the random make-up of rituals.
 * The assembly attribute turns off parallel test runs, because all test classes share static game
 * state such as Play's screen and StarMap.entity.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class RuleTests {
	[Fact]
	public void HSVToRGBPicksTheSectorOnEachSideOfABoundary () {
		Color below = StarMap.HSVToRGB (0.15f, 1f, 1f);
		Color above = StarMap.HSVToRGB (0.2f, 1f, 1f);
		// H 0.15 times 6 is 0.9, in the first sector, so green is 0.9. H 0.2 gives 1.2, in the
		// second sector, so red drops to 0.8.
		Assert.Equal (new[] { 1f, 0.9f, 0f }, new[] { below.r, below.g, below.b }, new Near ());
		Assert.Equal (new[] { 0.8f, 1f, 0f }, new[] { above.r, above.g, above.b }, new Near ());
	}

	[Fact]
	public void HSVToRGBClampsWhenSaturationAndValueAreAboveOne () {
		Color c = StarMap.HSVToRGB (0.1f, 1.5f, 1.5f);
		// With saturation and value above one, H 0.1 still gives the full colour: 0.1 times 6 puts
		// green at 0.6.
		Assert.Equal (new[] { 1f, 0.6f, 0f }, new[] { c.r, c.g, c.b }, new Near ());
	}

	[Fact]
	public void RitualsHoldThreeToSixGesturesOfFourKinds () {
		// A fixed seed makes the 200 rituals the same on every run.
		Random.InitState (1);
		var sequences = Enumerable.Range (0, 200).Select (i => {
			StarMap.Star star = new StarMap.Star ();
			star.CreateRituals ();
			return star.rituals.Single ().sequence;
		}).ToList ();
		Assert.Equal (new[] { 3, 4, 5, 6 }, sequences.Select (s => s.Count).Distinct ().OrderBy (n => n));
		Assert.Equal (new[] { 0, 1, 2, 3 }, sequences.SelectMany (s => s).Distinct ().OrderBy (n => n));
	}

	class Near : System.Collections.Generic.IEqualityComparer<float> {
		/// <summary>
		/// The hash is constant, so Equals alone decides, with a tolerance of 0.001.
		/// </summary>
		public bool Equals (float a, float b) { return System.Math.Abs (a - b) < 0.001f; }
		public int GetHashCode (float f) { return 0; }
	}
}
