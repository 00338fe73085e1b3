/*
 * These tests cover three helpers, each against its own objects: object lookup that can reach
 * inactive objects and prints a message when nothing is found, conversion between
 * hue-saturation-value and RGB in both directions, and an AnimatedTexture that steps a material's
 * offset and scale through the frames of a sheet. Tests that make objects call Scene.Reset first,
 * so counts such as Single see only what that test added.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Menus;

public class HelperTests
{
	[Fact]
	public void ObjectsAreFoundAlsoInactiveOnAskAndAssertThrows()
	{
		Scene.Reset();
		GameObject node = Scene.Make("Node");
		MenuMainNodeBehaviour found = node.AddComponent<MenuMainNodeBehaviour>();
		node.active = false;
		// With the node inactive, both calls return null, but only the call with no arguments
		// prints the not-found message; Log captures the console so the two cases can be told
		// apart.
		Assert.Equal("", Log(() => Assert.Null(ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>(true))));
		Assert.Contains("MenuMainNodeBehaviour not found!", Log(() => Assert.Null(ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>())));
		Assert.Same(found, ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>(activeOnly: false));
		node.active = true;
		// After reactivation, the reset scene holds exactly one MonoBehaviour, the added
		// component, so Single succeeds.
		Assert.Same(found, ESUtilities.GetObjectsOfType<MonoBehaviour>().Single());
		ESUtilities.Assert(true);
		Assert.ThrowsAny<System.Exception>(() => ESUtilities.Assert(false));
	}

	/// <summary>
	/// Each row gives HSV and the RGB it should produce, and the test converts in both directions.
	/// For 200°, s 0.5, v 0.8: max 0.8, min 0.8·(1−0.5)=0.4, blue is highest, and g = 0.8 −
	/// (20/60)·0.4 ≈ 0.6667. A grey colour converts back to a NaN hue, while black converts back to
	/// hue −1.
	/// </summary>
	[Theory]
	[InlineData(90, 1, 1, 0.5f, 1, 0)]
	[InlineData(330, 1, 1, 1, 0, 0.5f)]
	[InlineData(200, 0.5f, 0.8f, 0.4f, 0.6666667f, 0.8f)]
	[InlineData(float.NaN, 0, 0.4f, 0.4f, 0.4f, 0.4f)]
	[InlineData(-1, 0, 0, 0, 0, 0)]
	public void HsvConvertsBothWaysGreyAndBlackWithoutHue(float h, float s, float v, float r, float g, float b)
	{
		Color rgb;
		HSVConverter.HSVToRGB(h, s, v, out rgb);
		float h2, s2, v2;
		HSVConverter.RGBToHSV(new Color(r, g, b), out h2, out s2, out v2);
		// NaN counts as equal only to NaN, because the grey row expects a NaN hue; the 1e-3
		// tolerance absorbs rounding such as 0.6666667.
		System.Func<float, float, bool> near = (x, y) => float.IsNaN(x) ? float.IsNaN(y) : System.Math.Abs(x - y) < 1e-3;
		Assert.Equal(new[] { r, g, b, h, s, v }, new[] { rgb.r, rgb.g, rgb.b, h2, s2, v2 }, near);
	}

	[Fact]
	public void AnimatedTextureStepsFramesWrapsOrHoldsAndFlips()
	{
		Scene.Reset();
		AnimatedTexture sheet = null, strip = null;
		Host.Build(() =>
		{
			sheet = Scene.Visual("Sheet").gameObject.AddComponent<AnimatedTexture>();
			sheet.framesX = sheet.framesY = 2;
			sheet.frameSize = new Vector2(0.5f, 0.5f);
			strip = Scene.Visual("Strip").gameObject.AddComponent<AnimatedTexture>();
			strip.framesY = 4;
			strip.frameSize = new Vector2(1, 0.25f);
			strip.oneShot = strip.flipX = true;
		});
		// The offset goes into x and y and the scale into z and w, so a single Equal checks the
		// whole UV state.
		System.Func<AnimatedTexture, Vector4> uv = a => { Material m = a.renderer.material; return new Vector4(m.mainTextureOffset.x, m.mainTextureOffset.y, m.mainTextureScale.x, m.mainTextureScale.y); };
		Host.Step(7);
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0.5f), uv(sheet));
		// flipX shows up as a negative U scale of −1 on the strip.
		Assert.Equal(new Vector4(0, 0.5f, -1, 0.25f), uv(strip));
		Host.Step(6);
		Assert.Equal(new Vector4(0, 0, 0.5f, 0.5f), uv(sheet));
		Host.Step(12);
		Assert.Equal(new Vector4(0, 0.5f, 0.5f, 0.5f), uv(sheet));
		Assert.Equal(new Vector4(0, 0, -1, 0.25f), uv(strip));
		strip.SetUFlipped(false);
		strip.SetVFlipped(true);
		Host.Step();
		// After the flips are swapped, U returns to +1 and V becomes −0.25.
		Assert.Equal(new Vector2(1, -0.25f), strip.renderer.material.mainTextureScale);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), sheet.renderer.material.color);
		Assert.Empty(Host.errors);
	}
}
