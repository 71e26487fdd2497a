// Blank placeholders for the game's art: screens laid out as button and text layers, clips with a
// length, empty textures and plain materials. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Make
{
	static readonly Texture2D blank = new Texture2D(1, 1);

	public static AudioClip Sound(string name, float length = 1)
	{
		return new AudioClip { name = name, length = length };
	}

	public static AnimationClip Clip(string name, float length = 1, WrapMode wrap = WrapMode.Once)
	{
		return new AnimationClip { name = name, length = length, wrapMode = wrap };
	}

	public static Material Material(string name)
	{
		return new Material(Shader.Find("Diffuse")) { name = name };
	}

	// Screen data: "Btn_" layers are buttons, other ids text; a trailing '*' makes a text input.
	// Layers stand in a grid on the 750x500 layout and run for `length` seconds.
	public static AnimationData Data(float length, params string[] ids)
	{
		var names = new HashSet<string>(ids);
		return Host.Asset<AnimationData>(d => {
			d.layers = new List<AnimationData.Layer>();
			for (int i = 0; i < ids.Length; i++)
			{
				string id = ids[i].TrimEnd('*');
				bool button = id.StartsWith("Btn_");
				var bounds = new Rect(10 + (i % 5) * 145, 10 + (i / 5) * 40, 140, 35);
				d.layers.Add(new AnimationData.Layer {
					id = id,
					keyFrames = new List<AnimationData.KeyFrame> { new AnimationData.KeyFrame(), new AnimationData.KeyFrame { time = length } },
					image = button ? blank : null,
					bounds = bounds,
					isButton = button,
					isReadableText = !button,
					snapX = -1, snapY = -1,
					containerLayerName = id.StartsWith("BtnTxt_") && names.Contains("Btn_" + id.Substring(7)) ? "Btn_" + id.Substring(7) : "",
					text = new AnimationData.TextFormating { bounds = bounds, defaultText = button ? null : " ", isInput = ids[i].EndsWith("*") } });
			}
		});
	}

	// A screen prefab: an AnimationFX over its own copy of the data, with the given scripts.
	public static AnimationFX Ui(string name, float length, string[] ids, params Type[] scripts)
	{
		var types = new List<Type> { typeof(AnimationFX) };
		types.AddRange(scripts);
		GameObject go = Host.Prefab(name, types.ToArray());
		var fx = go.GetComponent<AnimationFX>();
		fx.data = Data(length, ids);
		fx.instanceData = true;
		fx.loop = false;
		return fx;
	}

	public static T Ui<T>(string name, float length, params string[] ids) where T : Component
	{
		return Ui(name, length, ids, typeof(T)).GetComponent<T>();
	}
}
