/*
 * Holds keyframed 2D GUI layers laid out for a 750x500 screen and draws them with Unity's
 * immediate-mode GUI. OnEnable prepares runtime state: button parents, text styles, keyframe
 * caches and total length. Each frame, DoUpdate interpolates every layer's matrix and tint for a
 * time and finds the hovered button. DoGUI, called from OnGUI, then draws the layers in list order
 * and returns any clicked button. DoGUI reads the shouldDraw flags, matrices and bounds that
 * DoUpdate sets, so it must follow DoUpdate. Clone gives a component its own layer state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AnimationData : ScriptableObject 
{
	/// <summary>
	/// ApplySnapping offsets layers by the difference between the real screen size and these
	/// values.
	/// </summary>
	public const float RefWidth = 750.0f;
	public const float RefHeight = 500.0f;
	public List<Layer> layers;
	public Color buttonHoverColor = Color.grey;
	public Color textHoverColor = Color.white;

	/// <summary>
	/// mWidth and mHeight hold the last screen size seen by DoUpdate, so a resize forces every
	/// layer to recompute.
	/// </summary>
	private float mLength;
	private int mWidth, mHeight;

	public float Length 
	{ get { return mLength; } }

	/// <summary>
	/// Linear search returning the first layer whose id matches, or null when none does.
	/// </summary>
	public Layer FindLayer(string id)
	{
		foreach (Layer layer in layers)
		{
			if (layer.id == id) 
			{
				return layer;
			}
		}
		
		return null;
	}
	
	#region Serialization/Object Methods
	/// <summary>
	/// Runs after load and after Clone, and must precede DoUpdate, which needs the button parents,
	/// text styles and keyframe caches set here.
	/// </summary>
	private void OnEnable() 
	{ 
		if (layers == null)
		{
			return;
		}
		
		// These fixed hover colours replace any serialized values whenever layers is non-null.
		buttonHoverColor = new Color(0.83137256f, 0.9137255f, 1f, 0.99607843f);
		textHoverColor = new Color(0.47843137f, 0.5921569f, 0.8f, 1f);
		
		foreach (Layer layer in layers)
		{
			// Layers with no keyframes are not set up here: no button parent, no text style and no
			// keyframe data.
			if (layer.keyFrames.Count < 1)
			{
				continue;
			}
		
			// Links a layer to the button whose hover recolours its text in DoGUI; an unmatched
			// name leaves it null.
			if (layer.containerLayerName.Length > 0)
			{
				layer.buttonParent = FindLayer(layer.containerLayerName);
			}

			if (layer.HasText)
			{
				layer.text.Initialize();
			}
			
			foreach (KeyFrame keyFrame in layer.keyFrames)
			{
				keyFrame.Initialize();
			}
			
			layer.ThunkTextureSettings();
			
			mLength = Mathf.Max(mLength, layer.LastKeyFrame.time);
		}
	
		// Length ends just below the latest keyframe time, e.g. 2.0 gives 1.9999, so a time
		// clamped to Length still lies inside that layer's keyframe range.
		mLength -= 0.0001f;
	}
	
	/// <summary>
	/// Keyframe lists and textures are shared with the source and text formatting is copied.
	/// Calling OnEnable rebuilds the text styles, which TextFormating.Clone leaves unset.
	/// </summary>
	public AnimationData Clone()
	{ 
		AnimationData animData = CreateInstance("AnimationData") as AnimationData;
		
		animData.layers = new List<Layer>(layers.Count);
		
		foreach (Layer layer in layers)
		{
			animData.layers.Add(layer.Clone());
		}
		
		animData.buttonHoverColor = buttonHoverColor;
		animData.textHoverColor = textHoverColor;
		animData.mLength = mLength;
		animData.mWidth = mWidth;
		animData.mHeight = mHeight;
			
		animData.OnEnable();
			
		return animData;
	}
	#endregion
	
	#region Do Methods
	/* Updates all the layers for time t*/
	public Layer DoUpdate(float t)
	{ 
		// Returns the hovered button layer; when buttons overlap, the last in list order wins
		// because later matches overwrite this.
		Layer hoveredLayer = null;
		Vector3 pos = Input.mousePosition;
		
		// Input.mousePosition counts y from the bottom and GUI rectangles from the top, so the
		// pointer is flipped into GUI space.
		pos.y = Screen.height - pos.y;

		bool hasChanged = false;
		
		if (mWidth != Screen.width || mHeight != Screen.height)
		{
			mWidth = Screen.width;
			mHeight = Screen.height;
		
			hasChanged = true;	
		}
		
		foreach (Layer layer in layers)
		{	
			// A layer's own time, when set, overrides the shared animation time.
			float timeForThisLayer = layer.time ?? t;
			
			// Unchanged non-button layers keep last frame's matrix, tint and bounds. Buttons are
			// always reprocessed so hover follows the pointer even when time is frozen.
			if (!layer.forceRefresh && !layer.isButton 
			&& layer.currTime == timeForThisLayer && !hasChanged)
			{
				continue;
			}
			
			layer.currTime = timeForThisLayer;
			layer.shouldDraw = true;
			
			// Outside its first-to-last keyframe span the layer is hidden.
			if (layer.IsEmpty || layer.FirstKeyFrame.time > timeForThisLayer || layer.LastKeyFrame.time < timeForThisLayer)
			{
				layer.shouldDraw = false;
			}
			else if (layer.keyFrames.Count == 1)
			{
				if (layer.FirstKeyFrame.GetMatrix(ref layer.matrix))
				{
					layer.tint = layer.FirstKeyFrame.tint;
					layer.hasRotation = layer.FirstKeyFrame.hasRotation;
					layer.hasSkew = layer.FirstKeyFrame.hasSkew;
				}
				else
				{
					layer.shouldDraw = false;
				}
			}
			else
			{
				int prevIndex = 0;
				
				// Finds the segment holding the time; e.g. keyframes at 0, 1, 2 and t = 1.5 stop
				// with prevIndex 1, giving u = 0.5. The loop ends because t is at most the last
				// keyframe time.
				while (layer.keyFrames[prevIndex+1].time < timeForThisLayer)
				{
					++prevIndex;
				}
			
				KeyFrame prevKey = layer.keyFrames[prevIndex];
				KeyFrame nextKey = layer.keyFrames[prevIndex+1];
				float u = (timeForThisLayer - prevKey.time)/(nextKey.time - prevKey.time);
				
				if (KeyFrame.Lerp(prevKey, nextKey, u, ref layer.matrix, ref layer.hasRotation, ref layer.hasSkew))
				{
					layer.tint = Color.Lerp(prevKey.tint, nextKey.tint, u);
				}
				else
				{
					layer.shouldDraw = false;
				}
			}
			
			if (layer.shouldDraw)
			{
				// Snapping adds to a matrix just rebuilt from keyframes, so the offset does not
				// accumulate across frames.
				layer.ApplySnapping();
				
				layer.imageBounds = layer.bounds;
				layer.textBounds = layer.text.bounds;
				
				Vector3 ptr = pos;
				
				// Without rotation or skew, bounds are mapped into screen space and the pointer is
				// tested directly. Rotated or skewed buttons keep local bounds, and the pointer is
				// instead mapped into layer space by the inverse matrix.
				if (layer.IsPremultiplied)
				{
					layer.PremultiplyRect(ref layer.imageBounds);
				
					if (layer.text.isInput || layer.HasText)
					{
						layer.PremultiplyRect(ref layer.textBounds);
					}
				}				
				else if (layer.isButton)
				{
					ptr = layer.matrix.inverse.MultiplyPoint3x4(ptr);
				}
				
				layer.isUnderMouse = layer.isButton && layer.imageBounds.Contains(ptr);
				
				if (layer.isUnderMouse)
				{
					hoveredLayer = layer;
				}
			}
		}
		
		return hoveredLayer;
	}
	
	/* Draws all the layers out using GUI.* */
	public Layer DoGUI()
	{
		// Returns the button clicked in this GUI event, or null.
		Layer clickedLayer = null;
		// True while GUI.matrix holds a layer matrix; a following premultiplied layer resets it to
		// identity, and identity is restored before returning.
		bool inPremultiplied = false;
		
		foreach (Layer layer in layers)
		{
			if (!layer.shouldDraw || !layer.enabled)
			{
				continue;
			}
		
			if (!layer.IsPremultiplied)
			{
				GUI.matrix = layer.matrix;
				inPremultiplied = true;
			}
			else if (inPremultiplied)
			{
				GUI.matrix = Matrix4x4.identity;
				inPremultiplied = false;
			}
		
			if (layer.image != null)
			{
				// Only hovered buttons are drawn with GUI.Button, so a click registers only where
				// DoUpdate found the pointer. The hover colour keeps the layer's alpha so fades
				// still apply.
				if (layer.isUnderMouse)
				{
					Color col = buttonHoverColor;
					
					col.a = layer.Tint.a;
					GUI.color = col;
				
					if (GUI.Button(layer.imageBounds, layer.image, GUIStyle.none))
					{
						clickedLayer = layer;
					}
				}
				else
				{
					GUI.color = layer.Tint;
					GUI.DrawTexture(layer.imageBounds, layer.image);
				}
			}
			
			if (layer.text.isInput || layer.HasText)
			{
				// Text under a hovered button parent takes the text hover colour.
				if (layer.buttonParent != null && layer.buttonParent.isUnderMouse)
				{
					Color col = textHoverColor;
					
					col.a = layer.Tint.a;
					GUI.color = col;
				}
				else
				{
					GUI.color = layer.Tint;
				}
			
				if (layer.text.isInput)
				{
					GUI.SetNextControlName(layer.id);
					// The edited text is written back into defaultText, which is what InputText
					// returns.
					layer.text.defaultText = GUI.TextArea(layer.textBounds, layer.text.defaultText, layer.text.maxChars, layer.text.style);
					GUI.FocusControl(layer.id); // The layout overlaps other inputs, so just focus it incase it was clicked on
			    }
			    else
			    {
					GUI.Label(layer.textBounds, layer.text.defaultText, layer.text.style); 
				}
			}
		}
		
		if (inPremultiplied)
		{
			GUI.matrix = Matrix4x4.identity;
		}
		
		return clickedLayer;
	}
	#endregion

	#region Serialized Objects
	[Serializable]
	public class Layer
	{
		#region Data
		public string id;	
		public List<KeyFrame> keyFrames;
		public Texture2D image;
		public Rect bounds;
		public TextFormating text;
		public string containerLayerName;
		/// <summary>
		/// For each axis, 0 centres on the real screen, a positive value anchors to the right or
		/// bottom edge and a negative value keeps the reference position.
		/// </summary>
		public int snapX, snapY;
		public AudioClip onRollOver;
		public AudioClip onClick;
		public bool isButton, isReadableText;		
		/* Runtime Stuff */
		[NonSerialized] public bool enabled = true;
		/// <summary>
		/// Runtime colour adjustments combined with the keyframe tint in Tint.
		/// </summary>
		[NonSerialized] public Color tintMod = new Color(1,1,1,1);
		[NonSerialized] public Color tintAdd = new Color(0,0,0,0);
		[NonSerialized] public bool isUnderMouse;
		[NonSerialized] public bool selected;
		
		/* Runtime-runtime properites for the playmode optimization stuff */
		[NonSerialized] public float? time;
		[NonSerialized] public Layer buttonParent;
		[NonSerialized] public bool forceRefresh;
		/// <summary>
		/// -1 differs from any non-negative time, so the first DoUpdate processes the layer.
		/// </summary>
		[NonSerialized] internal float currTime = -1;
		[NonSerialized] internal bool shouldDraw = true;
		
		/* Runtime-processed properties for efficient rendering */
		internal bool hasRotation, hasSkew;
		internal Matrix4x4 matrix;
		internal Color tint;
		internal Rect imageBounds;
		/// <summary>
		/// Both rectangles are in screen space for premultiplied layers and in layer space
		/// otherwise.
		/// </summary>
		internal Rect textBounds;
		#endregion
		
		#region Hooks		
		public bool IsEmpty
		{
			get 
			{	
				return keyFrames.Count == 0;
			}
		}	
		
		public bool HasText
		{
			get
			{
				return text != null && text.defaultText != null && text.defaultText.Length > 0;
			}
		}
		
		public string Text
		{
			get
			{
				return text.defaultText;
			}
		}
		
		public string InputText
		{
			get
			{
				if (!text.isInput)
				{
					return string.Empty;
				}
				
				return text.defaultText;
			}
		}
	
		/// <summary>
		/// Rotation or skew forces drawing through GUI.matrix; otherwise rectangles are transformed
		/// directly.
		/// </summary>
		public bool IsPremultiplied
		{
			get
			{
				return !hasRotation && !hasSkew;
			}
		}
		
		public KeyFrame FirstKeyFrame 
		{ get { return keyFrames[0]; } }
		
		public KeyFrame LastKeyFrame 
		{ get { return keyFrames[keyFrames.Count - 1]; } }
		
		/// <summary>
		/// Per channel tintMod * tint + tintAdd; e.g. tintMod alpha 0.5, tint alpha 1 and tintAdd 0
		/// give alpha 0.5.
		/// </summary>
		public Color Tint 
		{ 
			get 
			{
				return new Color(tintMod.r * tint.r + tintAdd.r, 
								 tintMod.g * tint.g + tintAdd.g,
								 tintMod.b * tint.b + tintAdd.b,
								 tintMod.a * tint.a + tintAdd.a);
			} 
		}
		
		/// <summary>
		/// Centre of imageBounds, in screen space only for premultiplied layers.
		/// </summary>
		public Vector3 ImageCenter
		{ 
			get
			{
				return new Vector3(imageBounds.x + imageBounds.width/2, 
								   imageBounds.y + imageBounds.height/2,
								   0);
			} 
		}
		#endregion
			
		#region Object Methods
		/// <summary>
		/// Keyframe list, texture and clips are shared with the source and the text is copied;
		/// runtime fields start at their defaults.
		/// </summary>
		public Layer Clone()
		{
			return new Layer() {   	id = this.id,
									keyFrames = this.keyFrames,
									image = this.image,
									bounds = this.bounds,
									text = this.text.Clone(),
									containerLayerName = this.containerLayerName,
								  	snapX = this.snapX, 
									snapY = this.snapY,
									onRollOver = this.onRollOver,
									onClick = this.onClick,
									isButton = this.isButton,
									isReadableText = this.isReadableText };
		}
		
		#endregion
		
		#region Custom Methods
		public void ShowLocalizedText(string s)
		{
			// Missing entries show as the key in parentheses in the editor and as a single space
			// in players.
			if(LocalizationMgr.Inst && LocalizationMgr.Inst.HasEntry(s))
			{
				text.defaultText = LocalizationMgr.Inst[s];
			}
			else if(Application.isEditor)
			{
				text.defaultText = "(" + s + ")";
			}
			else
			{
				text.defaultText = " ";
			}
		}
		
		public void ClearText()
		{
			text.defaultText = " ";
		}
		
		public void ShowText(string s)
		{
			text.defaultText = s;
		}
		
		/// <summary>
		/// Switches the texture to point filtering and compresses it in place.
		/// </summary>
		public void ThunkTextureSettings()
		{
			if (image)
			{
				image.filterMode = FilterMode.Point;
				image.Compress(true);
			}
		}
		
		/// <summary>
		/// On a 1050-wide screen, snapX 0 shifts right by 150 and a positive snapX by 300.
		/// </summary>
		public void ApplySnapping()
		{
			if (snapX == 0)
			{
				matrix.m03 += 0.5f*(Screen.width - RefWidth);
			}
			else if (snapX > 0)
			{
				matrix.m03 += (Screen.width - RefWidth);
			}
			
			if (snapY == 0)
			{
				matrix.m13 += 0.5f*(Screen.height - RefHeight);
			}
			else if (snapY > 0)
			{
				matrix.m13 += (Screen.height - RefHeight);
			}
		}
		
		/// <summary>
		/// Mapping two corners is enough because without rotation or skew the matrix only scales
		/// and translates.
		/// </summary>
		public void PremultiplyRect(ref Rect rect)
		{
			Vector3 min = new Vector3(rect.xMin, rect.yMin);
			Vector3 max = new Vector3(rect.xMax, rect.yMax);
			
			min = matrix.MultiplyPoint3x4(min);
			max = matrix.MultiplyPoint3x4(max);
			
			rect.xMin = min.x;
			rect.xMax = max.x;
			
			rect.yMin = min.y;
			rect.yMax = max.y;			
		}

		/// <summary>
		/// Moves time toward the target at highlightSpeed per second without overshooting, starting
		/// from 0 when null. E.g. time 0, target 1, speed 2 and deltaTime 0.1 give 0.2.
		/// </summary>
		public void StepTimeTowards(float targetTime, float highlightSpeed)
		{
			time = time ?? 0;
			
			if (time > targetTime)
			{
				time = Mathf.Max(time.Value - Time.deltaTime * highlightSpeed, targetTime);
			}
			else if (time < targetTime)
			{
				time = Mathf.Min(time.Value + Time.deltaTime * highlightSpeed, targetTime);
			}
		}
		
		public void SetImage(Texture2D image)
		{
			this.image = image;
		}
		#endregion
	}

	[Serializable]
	public class KeyFrame
	{
		#region Data
		public float x;
		public float y;
		public float scaleX = 1;
		public float scaleY = 1;
		public float skewXDegrees;
		public float skewYDegrees;
		public float degrees;
		public Color tint = Color.white;
		public float time;
		public float easing;
		public float buttonClickDelay = 0.6f;
		
		/* Runtime-processed properties for efficient rendering */
		internal bool hasRotation, hasSkew;
		
		/// <summary>
		/// Caches filled by Initialize; GetMatrix and Lerp read only these, so Initialize must run
		/// again after any change to the public fields.
		/// </summary>
		private Vector3 mPosition;
		private Vector3 mScale;
		private Quaternion mRotation;
		private Vector3 mSkew;
		#endregion
		
		#region Custom Methods
		public void Initialize()
		{
			// Angles within 0.01 degrees of zero count as no rotation, letting the cheaper
			// non-rotating matrix path run.
			hasRotation = degrees < -0.01f || degrees > 0.01f;
			mPosition = new Vector3(x, y, 0);
			mScale = new Vector3(scaleX, scaleY, 1);
			mRotation = Quaternion.Euler(0, 0, degrees);
			mSkew = new Vector3(skewXDegrees, skewYDegrees, 0);
			
			if (skewXDegrees < -0.01f || skewXDegrees > 0.01f || skewYDegrees < -0.01f || skewYDegrees > 0.01f)
			{
				hasSkew = true;
			}
			else
			{
				hasSkew = false;
			}
		}
		
		/// <summary>
		/// Returns false for a near-zero scale. Because z is always 1, a sqrMagnitude below 1.01
		/// means scaleX² + scaleY² is below 0.01; e.g. 0.05 and 0.05 give 1.005, so the layer is
		/// hidden.
		/// </summary>
		public bool GetMatrix(ref Matrix4x4 result)
		{
			if (mScale.sqrMagnitude < 1.01f)
			{
				return false;
			}
		
			if (hasRotation)
			{
				result.SetTRS(mPosition, mRotation, mScale);
			}
			else
			{
				// Writes every column, giving the translation-scale matrix without a rotation
				// step.
				result.SetColumn(0, new Vector4(mScale.x, 0, 0));
        		result.SetColumn(1, new Vector4(0, mScale.y, 0, 0));
        		result.SetColumn(2, new Vector4(0, 0, mScale.z));
        		result.SetColumn(3, new Vector4(mPosition.x, mPosition.y, mPosition.z, 1));
			}
			
			if (hasSkew)
			{ 
				Matrix4x4 skew = Matrix4x4.identity;
				
				skew.m01 = -Mathf.Tan(mSkew.x * Mathf.Deg2Rad);
        		skew.m10 = Mathf.Tan(mSkew.y * Mathf.Deg2Rad);
        		// Multiplying on the right applies the skew in layer space, before scale and
        		// translation.
        		result = result * skew;
			}
			
			return true;
		}
		
		/// <summary>
		/// Interpolates position, scale and skew linearly and rotation with Quaternion.Lerp.
		/// Rotation or skew is used when either keyframe has it, and the caller blends the tint.
		/// </summary>
		public static bool Lerp(KeyFrame prev, KeyFrame next, float u, ref Matrix4x4 result, ref bool hasRotation, ref bool hasSkew)
		{			
			Vector3 scale = Vector3.Lerp(prev.mScale, next.mScale, u);
			
			if (scale.sqrMagnitude < 1.01f)
			{
				return false;
			}
			
			Vector3 position = Vector3.Lerp(prev.mPosition, next.mPosition, u);
			
			hasRotation = prev.hasRotation || next.hasRotation;
			hasSkew = prev.hasSkew || next.hasSkew;
			
			if (hasRotation)
			{
				result.SetTRS(position, 
				              Quaternion.Lerp(prev.mRotation, next.mRotation, u), 
				              scale);
			}
			else
			{
		        result.SetColumn(0, new Vector4(scale.x, 0f, 0f));
		        result.SetColumn(1, new Vector4(0f, scale.y, 0f, 0f));
		        result.SetColumn(2, new Vector4(0f, 0f, scale.z));
		        result.SetColumn(3, new Vector4(position.x, position.y, position.z, 1f));
			}
			
			if (hasSkew)
			{
		        Vector3 skew = Vector3.Lerp(prev.mSkew, next.mSkew, u);
				
				Matrix4x4 skewMat = Matrix4x4.identity;
				
				skewMat.m01 = -Mathf.Tan(skew.x * Mathf.Deg2Rad);
        		skewMat.m10 = Mathf.Tan(skew.y * Mathf.Deg2Rad);
				result = result * skewMat;
			}
			
			return true;
		}
		#endregion
	}

	[Serializable]
	public class TextFormating
	{
		#region Data
		public Color color;
		public Font font;
		public int fontSize;
		public Rect bounds;
		public string defaultText;
		public string alignment;
		public int maxChars = 25;
		
		public bool isInput;
		#endregion
		
		#region Processed for Efficiency
		internal GUIStyle style;		// not serialized by unity
		#endregion
		
		#region Object Methods		
		public TextFormating Clone()
		{
			return new TextFormating() { 	color = this.color,
											font = this.font,
											fontSize = this.fontSize,
											bounds = this.bounds,
											defaultText = this.defaultText,
											alignment = this.alignment,
											isInput = this.isInput,
											maxChars = this.maxChars	};
		}
		#endregion
		
		#region Custom Methods
		/// <summary>
		/// Must be called after color, font or alignment change, since the style is built only
		/// here.
		/// </summary>
		public void Initialize()
		{
			style = new GUIStyle();
			
			// GUIStyleState is a reference type, so setting this text colour changes
			// style.onNormal as well.
			GUIStyleState onNormal = style.onNormal;
			Color col = color;
			
			style.normal.textColor = col;
			onNormal.textColor = col;
			style.font = font;
			style.fontSize = fontSize;
			style.wordWrap = true;
			
			// An unrecognised or null alignment falls back to upper-left.
			switch (alignment)
			{
				case "left": style.alignment = TextAnchor.UpperLeft; break;
				case "right": style.alignment = TextAnchor.UpperRight; break;
				case "center": style.alignment = TextAnchor.UpperCenter; break;
				default: style.alignment = TextAnchor.UpperLeft; break;						
			}
		}
		
		/// <summary>
		/// Rebuilds the style so the new font and size take effect.
		/// </summary>
		public void SetFontAndText(Font newFont, int newFontSize, string text)
		{
			font = newFont;
			fontSize = newFontSize;
			defaultText = text;
			
			Initialize();
		}
		#endregion
	}
	#endregion
}
