using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests
{
	[Fact]
	public void ObjectsAreFoundAlsoInactiveOnAskAndAssertThrows()
	{
		Scene.Reset();
		GameObject node = Scene.Make("Node");
		node.AddComponent<MenuMainNodeBehaviour>();
		node.active = false;
		var output = new System.IO.StringWriter();
		var console = System.Console.Out;
		System.Console.SetOut(output);
		Assert.Null(ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>(true));
		Assert.Equal("", output.ToString());
		Assert.Null(ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>());
		System.Console.SetOut(console);
		Assert.Contains("MenuMainNodeBehaviour not found!", output.ToString());
		Assert.Same(node.GetComponent<MenuMainNodeBehaviour>(), ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>(activeOnly: false));
		node.active = true;
		Assert.Same(node.GetComponent<MenuMainNodeBehaviour>(), ESUtilities.GetObjectsOfType<MonoBehaviour>().Single());
		ESUtilities.Assert(true);
		Assert.ThrowsAny<System.Exception>(() => ESUtilities.Assert(false));
	}

	[Theory]
	[InlineData(90, 1, 1, 0.5f, 1, 0)]
	[InlineData(330, 1, 1, 1, 0, 0.5f)]
	[InlineData(200, 0.5f, 0.8f, 0.4f, 0.6666667f, 0.8f)]
	[InlineData(0, 0, 0.4f, 0.4f, 0.4f, 0.4f)]
	public void HsvConvertsBothWays(float h, float s, float v, float r, float g, float b)
	{
		Color rgb;
		HSVConverter.HSVToRGB(h, s, v, out rgb);
		Assert.Equal(new[] { r, g, b }, new[] { rgb.r, rgb.g, rgb.b }, (x, y) => System.Math.Abs(x - y) < 1e-4);
		float h2, s2, v2;
		HSVConverter.RGBToHSV(new Color(r, g, b), out h2, out s2, out v2);
		Assert.Equal(new[] { s == 0 ? float.NaN : h, s, v }, new[] { h2, s2, v2 }, (x, y) => float.IsNaN(x) ? float.IsNaN(y) : System.Math.Abs(x - y) < 1e-3);
	}

	[Fact]
	public void BlackHasNoHue()
	{
		float h, s, v;
		HSVConverter.RGBToHSV(Color.black, out h, out s, out v);
		Assert.Equal(new[] { -1f, 0, 0 }, new[] { h, s, v });
	}

	[Fact]
	public void AnimatedTextureStepsFramesWrapsOrHoldsAndFlips()
	{
		Scene.Reset();
		AnimatedTexture[] anims = new AnimatedTexture[2];
		Host.Build(() =>
		{
			for (int i = 0; i < 2; i++)
			{
				anims[i] = Scene.Visual("Anim" + i).gameObject.AddComponent<AnimatedTexture>();
				anims[i].framesX = anims[i].framesY = 2;
				anims[i].frameSize = new Vector2(0.5f, 0.5f);
			}
			anims[1].oneShot = anims[1].flipX = true;
		});
		System.Func<int, Vector4> uv = i => { Material m = anims[i].renderer.material; return new Vector4(m.mainTextureOffset.x, m.mainTextureOffset.y, m.mainTextureScale.x, m.mainTextureScale.y); };
		Host.Step(7);
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0.5f), uv(0));
		Assert.Equal(new Vector4(-0.5f, 0.5f, -0.5f, 0.5f), uv(1));
		Host.Step(6);
		Assert.Equal(new Vector4(0, 0, 0.5f, 0.5f), uv(0));
		Host.Step(12);
		Assert.Equal(new Vector4(0, 0.5f, 0.5f, 0.5f), uv(0));
		anims[1].SetUFlipped(false);
		anims[1].SetVFlipped(true);
		Host.Step();
		Assert.Equal(new Vector4(0.5f, 2, 0.5f, -0.5f), uv(1));
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), anims[0].renderer.material.color);
		Assert.Empty(Host.errors);
	}
}
