using System;
using BigIntegerLibrary;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FeverTests : GameTest
{
	ITestOutputHelper _out;
	public FeverTests(ITestOutputHelper o) { _out = o; }

	[Fact]
	public void Explore()
	{
		NewGame();
		for (int i = 0; i < 1400; i++)
		{
			string r = Commands.Run("tap monster");
			if (i % 50 == 0 || i > 1300)
				_out.WriteLine(i + " " + r + " energy " + Player._energy + " fever " + FeverManager.instance.GetFeverLevel() + " " + FeverManager.instance.GetFeverRatio(FeverManager.instance.GetFeverLevel()) + " t " + Time.time);
		}
	}
}
