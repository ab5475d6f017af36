using Xunit;

// The match engine's own maths: its random sequence and its vector helpers.
public class EngineMathsTests
{
	[Fact]
	public void RandFromOneSeedRepeatsAndWraps()
	{
		var a = new cRand(42);
		var b = new cRand(42);
		for (int i = 0; i < 50; i++)
			Assert.Equal(a.Next(), b.Next());
		// The state wraps on overflow: 1103515245 * 42 + 12345 does not fit in an int.
		var c = new cRand(42);
		int expected = unchecked(1103515245 * 42 + 12345);
		Assert.Equal(expected > 0 ? expected : -expected, c.Next());
		var d = new cRand(7);
		for (int i = 0; i < 100; i++)
		{
			float f = d.Float();
			Assert.InRange(f, 0f, 13f / 14f);
		}
	}

	[Fact]
	public void VectorHelpersChangeTheirFirstArgumentUnlessMakeNew()
	{
		var v = new v3d(1, 2, 3);
		var sum = v3d.add(v, new v3d(1, 1, 1));
		Assert.Same(v, sum);
		Assert.Equal(2f, v.vx);
		var fresh = v3d.add(v, new v3d(1, 1, 1), true);
		Assert.NotSame(v, fresh);
		Assert.Equal(2f, v.vx);
		Assert.Equal(3f, fresh.vx);
		Assert.Equal(5f, v3d.length(new v3d(3, 4, 0)), 3);
		Assert.Equal(4f, v[2]);
		Assert.Equal(4f, v[7]);
	}
}
