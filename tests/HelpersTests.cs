/*
 * Calls the text and number helpers directly and runs the timed helpers as coroutines on a
 * throwaway component, stepping the engine clock by hand.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using Xunit;

// Text and number helpers, and the timed helpers that the views run as coroutines.
public class HelpersTests
{
	/// <summary>
	/// An empty component that only hosts StartCoroutine.
	/// </summary>
	class Runner : MonoBehaviour { }

	[Fact]
	public void TextUtilsFormatsTagsNumbersAndTimes()
	{
		// Invariant culture fixes the comma grouping and the dot decimals that the expected
		// strings use.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal("<size=20>Hi</size>", TextUtils.TextWithFontSize("Hi", 20));
		Assert.Equal("<color=#FF0000FF>Hi</color>", TextUtils.TextWithColor("Hi", Color.red));
		Assert.Equal("<B>Hi</B>", TextUtils.TextWithBoldType("Hi"));
		// 1234567.6 rounds to a whole number by default, while passing false keeps two decimals.
		Assert.Equal("1,234,568", TextUtils.FormatValueWithCommas(1234567.6f));
		Assert.Equal("1,234.50", TextUtils.FormatValueWithCommas(1234.5f, false));
		Assert.Equal("$1,500.00", TextUtils.FormatUSCurrency(1500));
		// The minutes-seconds form drops the hour of 1:05:03, and the hours form drops the two
		// days.
		Assert.Equal("05:03", TextUtils.TimeSpanToMmss(new TimeSpan(1, 5, 3)));
		Assert.Equal("01:05:03", TextUtils.TimeSpanToHhMmSs(new TimeSpan(2, 1, 5, 3)));
		// 12.34 is cut to one decimal, and zero gives 0.0 even when three places are asked for.
		Assert.Equal("12.3", TextUtils.TruncateDecimal(12.34f));
		Assert.Equal("0.0", TextUtils.TruncateDecimal(0f, 3));
	}

	[Fact]
	public void LevelUpAmountTriplesFromLevelEleven()
	{
		Assert.Equal(0f, GameUtils.AmountForLevelUp(0));
		Assert.Equal(132000f, GameUtils.AmountForLevelUp(10));
		Assert.Equal(475200f, GameUtils.AmountForLevelUp(11));
	}

	[Fact]
	public void SmoothChangeLerpsThenLandsOnTargetAndWaitForCallsBack()
	{
		Engine.Reset();
		Runner runner = null;
		Engine.Build(() => runner = new GameObject("Runner").AddComponent<Runner>());
		float value = 0;
		bool handled = false, waited = false;
		runner.StartCoroutine(GameUtils.SmoothChange(500, 1500, 0.5f, v => value = v, () => handled = true));
		runner.StartCoroutine(GameUtils.WaitFor(1, () => waited = true));
		Engine.Run(0.25f);
		// Halfway through the 0.5-second change the value is near 1000, midway between 500 and
		// 1500.
		Assert.InRange(value, 900, 1100);
		Assert.False(handled);
		Engine.Run(0.5f);
		// Once the duration has passed, the value lands exactly on the target and the finish
		// callback runs. The one-second wait is still pending at 0.75 seconds and is done by 1.25.
		Assert.Equal(1500, value);
		Assert.True(handled);
		Assert.False(waited);
		Engine.Run(0.5f);
		Assert.True(waited);

		value = 0;
		// With a null setter the coroutine ends on its first step and the finish callback is never
		// called.
		IEnumerator none = GameUtils.SmoothChange(0, 1, 1, null, () => value = 1);
		Assert.False(none.MoveNext());
		Assert.Equal(0, value);
	}
}
