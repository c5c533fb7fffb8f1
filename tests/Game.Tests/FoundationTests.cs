/*
 * Builds small scenes of bare GameObjects and checks one rendering, effect or UI component at a
 * time, with no sign-in. Each test wires the component's fields, advances frames with
 * FrameLoop.Run, then reads back what it wrote: mesh vertices, material properties, scales, layers
 * or active flags. Materials made with a null shader serve only to hold properties, so the checks
 * read the values the components set. The gesture tests share a collider at the screen's middle
 * and a receiver that sums drags and keeps the last tap.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FoundationTests : FrameTest
	{
		[Fact]
		public void VertexBlurTrailFollowsTheBlade()
		{
			var go = new GameObject("Blur");
			go.AddComponent<MeshFilter>();
			var blur = go.AddComponent<VertexBlurEffect>();
			var a = new GameObject("A").transform;
			var b = new GameObject("B").transform;
			a.position = new Vector3(0f, 1f, 0f);
			Wire(blur, "P", go.transform);
			Wire(blur, "A", a);
			Wire(blur, "B", b);

			FrameLoop.Run(1);
			a.position = new Vector3(2f, 1f, 0f);
			b.position = new Vector3(2f, 0f, 0f);
			// Two frames: the first records A at (0,1,0), the second the blade from (2,1,0) to
			// (2,0,0).
			FrameLoop.Run(1);

			var mesh = go.GetComponent<MeshFilter>().sharedMesh;
			var v = mesh.vertices;
			// 26 vertices are 13 pairs, which make 12 quads of two triangles, 12 × 2 × 3 = 72
			// indices; v[0] and v[1] are the blade's current ends, and v[8] still holds A's
			// first-frame place.
			Assert.Equal(26, v.Length);
			Assert.Equal(new Vector3(2f, 1f, 0f), v[0]);
			Assert.Equal(new Vector3(2f, 0f, 0f), v[1]);
			Assert.Equal(new Vector3(0f, 1f, 0f), v[8]);
			Assert.Equal(72, mesh.triangles.Length);
		}

		[Fact]
		public void UVAnimationStepsTheTextureOffsetOverFrames()
		{
			var go = new GameObject("Particle");
			var anim = go.AddComponent<UVAnimationForParticle>();
			Wire(anim, "uSize", 4);
			Wire(anim, "vSize", 2);
			Wire(anim, "duration", 0.3f); // 0.0375 s a tile
			var renderer = go.GetComponent<ParticleSystemRenderer>();

			FrameLoop.Run(1);
			// uOffset 0.25 is one tile's width across uSize 4; the texture offset starts at zero
			// and moves a quarter along u each frame.
			Assert.Equal(0.25f, renderer.material.GetFloat("uOffset"));
			Assert.Equal(Vector2.zero, renderer.material.GetTextureOffset("_MainTex"));
			FrameLoop.Run(1);
			Assert.Equal(new Vector2(0.25f, 0f), renderer.material.GetTextureOffset("_MainTex"));
			FrameLoop.Run(1);
			Assert.Equal(new Vector2(0.5f, 0f), renderer.material.GetTextureOffset("_MainTex"));
		}

		[Fact]
		public void ParticleSizeFollowsTheParentScale()
		{
			var parent = new GameObject("Weapon");
			var go = new GameObject("Effect");
			go.transform.parent = parent.transform;
			parent.transform.localScale = new Vector3(1f, 0.5f, 1f);
			var ps = go.AddComponent<ParticleSystem>();
			ps.startSize = 2f;
			go.AddComponent<ParticleSystemParentScaleInfluencer>();
			ps.Emit(3);

			FrameLoop.Run(1);

			var particles = new ParticleSystem.Particle[8];
			Assert.Equal(3, ps.GetParticles(particles));
			// startSize 2 times the parent's 0.5 scale gives 1.
			Assert.Equal(1f, particles[0].size);
		}

		[Fact]
		public void JsonEscapeEscapesQuotesControlsAndWideCharacters()
		{
			Assert.Equal("a\\\"b\\\\c\\/d\\n\\t", JsonEscape.escape("a\"b\\c/d\n\t"));
			Assert.Equal("\\u3042", JsonEscape.escape("\u3042"));
			Assert.Equal(string.Empty, JsonEscape.escape(null));
		}

		[Fact]
		public void WcatValidationMasksSymbolsAndSurrogatesOnSubmit()
		{
			var go = new GameObject("Name");
			var input = go.AddComponent<UIInput>();
			go.AddComponent<UIInputWcatValidation>();
			input.value = "ab\u2460c\U0001F600";

			go.SendMessage("OnSubmit", input);

			// Each masked character becomes one '*', including the one outside the basic plane
			// that takes two UTF-16 units, so five characters give "ab*c*".
			Assert.Equal("ab*c*", input.value);
		}
			/// <summary>
			/// Puts a shader-less material on a new MeshRenderer and returns it, so a test can read
			/// what a component writes to the shared material.
			/// </summary>
			static Material SharedMaterial(GameObject go)
		{
			var material = new Material((Shader)null);
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			return material;
		}

		[Fact]
		public void SkyDomeColoursItsSharedMaterialAndRestoresThem()
		{
			var go = new GameObject("Sky");
			var material = SharedMaterial(go);
			var sky = go.AddComponent<SkyDome>();

			sky.SetTopColor(Color.red);
			sky.SetHorizontalColor(Color.black);
			Assert.Equal(Color.red, material.GetColor("_TopColor"));

			Object.Destroy(go);
			FrameLoop.Run(1);
			// The shared material outlives the destroyed dome and then holds a blue top and white
			// horizontal colour, not the red and black set above.
			Assert.Equal(Color.blue, material.GetColor("_TopColor"));
			Assert.Equal(Color.white, material.GetColor("_HorizontalColor"));
		}

		[Fact]
		public void CloudDomeScrollsItsNoiseEachFrame()
		{
			var go = new GameObject("Cloud");
			var material = SharedMaterial(go);
			go.AddComponent<CloudDome>();

			FrameLoop.Run(2);
			// Two frames move the main noise 0.0002 and the mask 0.0001 along u, 0.0001 and
			// 0.00005 a frame; destroying the dome sets the main offset back to zero.
			Assert.Equal(new Vector2(0.0002f, 0f), material.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(0.0001f, 0f), material.GetTextureOffset("_MaskTex"));

			Object.Destroy(go);
			FrameLoop.Run(1);
			Assert.Equal(Vector2.zero, material.GetTextureOffset("_MainTex"));
		}

		[Fact]
		public void OceanFeedsTheShaderItsTimerAndCameraPitch()
		{
			var go = new GameObject("Sea");
			var sea = go.AddComponent<UITexture>();
			sea.material = new Material((Shader)null);
			var ocean = go.AddComponent<Ocean>();
			var camera = new GameObject("Camera").AddComponent<Camera>();
			camera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
			Wire(ocean, "lookCamera", camera);

			FrameLoop.Run(3);

			Assert.Equal(2f / 30f, sea.material.GetFloat("_Timer"), 4);
			// _CamRadX is the camera's 30-degree pitch in radians, about 0.5236.
			Assert.Equal(30f * Mathf.Deg2Rad, sea.material.GetFloat("_CamRadX"), 4);
		}

		[Fact]
		public void CombinedMeshHidesOnlyItsDrawCells()
		{
			var combined = new GameObject("Map").AddComponent<CombinedMesh>();
			var draw = new GameObject("Draw");
			var hit = new GameObject("Hit");
			combined.draw.Add(draw);
			combined.hitAll.Add(hit);

			combined.SetVisible(false);

			// Only objects in draw are hidden; those in hitAll stay active.
			Assert.False(draw.activeSelf);
			Assert.True(hit.activeSelf);
		}

		[Fact]
		public void SkinnedMeshCombinerMergesRenderersOfOneMaterial()
		{
			var body = new GameObject("Body");
			var root = new GameObject("Root").transform;
			root.parent = body.transform;
			var material = new Material((Shader)null);
			for (int i = 0; i < 2; i++)
			{
				var part = new GameObject("Part" + i);
				part.transform.parent = body.transform;
				var r = part.AddComponent<SkinnedMeshRenderer>();
				var mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
				r.sharedMesh = mesh;
				r.sharedMaterial = material;
				r.bones = new[] { root };
			}
			var combiner = body.AddComponent<SkinnedMeshCombiner>();

			Assert.True(combiner.Combine());

			var combined = combiner.CombinedRenderers[0];
			Assert.Equal(SkinnedMeshCombiner.CombinedMeshName, combined.name);
			// Two three-vertex meshes merge into six vertices, the second's triangle shifted by 3
			// to 3,4,5; each source renderer brings its bone, so root appears twice, and the parts
			// are deactivated.
			Assert.Equal(6, combined.sharedMesh.vertexCount);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, combined.sharedMesh.triangles);
			Assert.Equal(2, combined.bones.Length);
			Assert.Same(root, combined.rootBone);
			Assert.False(body.transform.Find("Part0").gameObject.activeSelf);
		}

		[Fact]
		public void RadiationPrimitiveSpreadsAFanOfRimVertices()
		{
			var go = new GameObject("Radiation");
			go.AddComponent<MeshFilter>();
			var fan = go.AddComponent<RadiationPrimitive>();
			fan.degree = 90;
			fan.vertexNum = 4;
			fan.range1 = 2f;
			fan.isEndAlpha = true;
			fan.radiationColor = Color.white;

			FrameLoop.Run(1);

			var mesh = go.GetComponent<MeshFilter>().sharedMesh;
			var v = mesh.vertices;
			Assert.Equal("Radiation", mesh.name);
			// Four rim vertices round the centre v[0] give three triangles, nine indices; over 90
			// degrees at range 2 the rim runs from (0,2,0) at v[1] to (2,0,0) at v[4].
			Assert.Equal(9, mesh.triangles.Length);
			Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 2f, 0f), v[1]), 4);
			Assert.Equal(0f, Vector3.Distance(new Vector3(2f, 0f, 0f), v[4]), 4);
			Assert.Equal(0f, mesh.colors[1].a);
			Assert.Equal(1f, mesh.colors[2].a);
		}

		[Fact]
		public void MapChipProjectorScrollsBothLayersOfItsChildren()
		{
			var map = new GameObject("Map");
			var chip = new GameObject("Chip");
			chip.transform.parent = map.transform;
			var material = SharedMaterial(chip);
			map.AddComponent<MapChipProjector>();

			FrameLoop.Run(1);

			Assert.Equal(0.1f, material.GetFloat("_Alpha"));
			// One frame sets the child's alpha to 0.1 and scrolls the projector layer at half the
			// main layer's rate.
			Assert.Equal(new Vector2(0.0004f, 0.0002f), material.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(0.0002f, 0.0001f), material.GetTextureOffset("_ProjectorTex"));
		}

		[Fact]
		public void PoisonEffectControllerSwellsTheModelsMeshes()
		{
			var model = new GameObject("Model");
			var animator = model.AddComponent<Animator>();
			var controller = new RuntimeAnimatorController();
			Wire(controller, "m_Clips", new[] { new AnimationClip { name = "idle" } });
			animator.runtimeAnimatorController = controller;
			var skin = new GameObject("Skin");
			skin.transform.parent = model.transform;
			skin.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.up, Vector3.right } };
			skin.AddComponent<MeshRenderer>();

			var root = new GameObject("Poisoned");
			model.transform.parent = root.transform;
			root.AddComponent<PoisonEffectController>();
			// PoisonEffect is found on the skin only after the controller is added to the root, so
			// the controller puts it on the mesh children.
			var poison = skin.GetComponent<PoisonEffect>();
			poison.m_Scale = 1.5f;
			FrameLoop.Run(1);

			var over = Assert.IsType<AnimatorOverrideController>(animator.runtimeAnimatorController);
			Assert.Same(controller, over.runtimeAnimatorController);
			// The animator's controller is wrapped in an override whose base is the original, and
			// the up vertex scaled by 1.5 becomes (0,1.5,0).
			Assert.Equal(new Vector3(0f, 1.5f, 0f), skin.GetComponent<MeshFilter>().mesh.vertices[0]);
		}

		[Fact]
		public void DreamingEffectCoversItsPanelAndFeedsTheShader()
		{
			var panel = new GameObject("Panel").AddComponent<UIPanel>();
			var go = new GameObject("Dream");
			go.AddComponent<MeshRenderer>();
			var dream = go.AddComponent<DreamingEffect>();
			dream.panel = panel;

			FrameLoop.Run(1);

			Assert.Equal(new Vector3(panel.width, panel.height, 1f), go.transform.localScale);
			var material = go.GetComponent<Renderer>().material;
			// The quad takes the panel's size; the shader gets centre (0.5,0.5), radius 0.4 and a
			// 50-degree angle in radians.
			Assert.Equal(new Vector4(0.5f, 0.5f, 0.4f, 0.4f), material.GetVector("_CenterRadius"));
			Assert.Equal(50f * Mathf.Deg2Rad, material.GetFloat("_Angle"), 5);
		}

		[Fact]
		public void CounterImageNumberLaysOutItsDigitsAndPops()
		{
			var atlas = ScriptableObject.CreateInstance<exAtlas>();
			var names = new System.Collections.Generic.List<exAtlas.Element>();
			for (int i = 0; i < 10; i++) names.Add(new exAtlas.Element { name = "battle_font_" + i });
			atlas.elements = names.ToArray();
			var digit = new GameObject("Digit");
			var sprite = digit.AddComponent<exSprite>();
			sprite.SetSprite(atlas, 0, false);
			sprite.width = 10f;
			Wire(digit.AddComponent<ImageNumber>(), "exsprite", sprite);
			digit.SetActive(false);
			var counter = new GameObject("Counter").AddComponent<CounterImageNumber>();
			Wire(counter, "number", digit.GetComponent<ImageNumber>());
			counter.Init();

			// 305 lays out three digit copies 10 wide, centred: 3 at -10, 0 at 0, 5 at 10.
			counter.Setup(305);

			var shown = System.Linq.Enumerable.Select(counter.numbersParent.GetComponentsInChildren<exSprite>(),
				d => atlas.elements[d.index].name + "@" + d.transform.localPosition.x);
			// Sorted by x so the check does not depend on child order.
			Assert.Equal(new[] { "battle_font_3@-10", "battle_font_0@0", "battle_font_5@10" }, System.Linq.Enumerable.OrderBy(shown, t => float.Parse(t.Split('@')[1])));
			// The digits start at half scale and reach full scale within 20 frames; the counter
			// itself sits at ImageNumberText.baseScale.
			Assert.Equal(Vector3.one * 0.5f, counter.numbersParent.localScale);
			FrameLoop.Run(20);
			Assert.Equal(Vector3.one, counter.numbersParent.localScale);
			Assert.Equal(Vector3.one * ImageNumberText.baseScale, counter.transform.localScale);
		}

		[Fact]
		public void UIFitHeightStretchesTheWidgetToTheRootHeight()
		{
			var widget = new GameObject("Back").AddComponent<UIWidget>();
			widget.width = 100;
			widget.height = 50;

			widget.gameObject.AddComponent<UIFitHeight>();

			Assert.Equal(Singleton<UIManager>.I.UIRoot.manualHeight, widget.height);
			// Height becomes the root's manualHeight and width keeps the 2:1 ratio in integer
			// maths, e.g. manualHeight 640 gives 1280.
			Assert.Equal(100 * Singleton<UIManager>.I.UIRoot.manualHeight / 50, widget.width);
		}

		[Fact]
		public void UIRootStretchKeepsTheWidthAcrossAspects()
		{
			var root = new GameObject("UI Root").AddComponent<UIRoot>();
			var stretch = root.gameObject.AddComponent<UIRootStretch>();
			Wire(stretch, "m_UIRoot", root);
			Wire(stretch, "m_ManualWidth", 1136f);

			FrameLoop.Run(1);

			// Integer maths, e.g. a 2272 × 1280 screen gives 1136 × 1280 / 2272 = 640.
			Assert.Equal(1136 * Screen.height / Screen.width, root.manualHeight);
		}

		[Fact]
		public void UISimpleLineStretchesFromBeginToEnd()
		{
			var go = new GameObject("Line");
			var texture = go.AddComponent<UITexture>();
			var line = go.AddComponent<UISimpleLine>();
			line.m_PointEnd = new GameObject("End").transform;
			line.m_PointEnd.position = new Vector3(30f, 0f, 0f);

			FrameLoop.Run(1);

			Assert.Equal(UIWidget.Pivot.Top, texture.pivot);
			Assert.Equal(30, texture.height);
			// The end sits 30 along x, so the widget gets height 30 from its top pivot and turns
			// 90 degrees about z.
			Assert.Equal(90f, go.transform.eulerAngles.z, 3);
		}

		class GestureReceiver : MonoBehaviour
		{
			public Vector2 Dragged;
			/// <summary>
			/// Starts at (-1,-1) so no tap can be told from a tap at the origin.
			/// </summary>
			public Vector2 Tapped = -Vector2.one;
			void OnDrag(UIButtonDragMessage message) { Dragged += message.Direction; }
			void OnShortTap(UIButtonShortTapMessage message) { Tapped = message.m_Pos; }
		}

		/// <summary>A collider in front of the UI camera, at the middle of the screen.</summary>
		static GestureReceiver Touchable(out GameObject target)
		{
			_ = Singleton<UIManager>.I;
			target = new GameObject("Pad");
			// Ten units in front along z, at the screen's middle where Middle points.
			target.transform.position = new Vector3(0f, 0f, 10f);
			target.AddComponent<BoxCollider>();
			return new GameObject("Receiver").AddComponent<GestureReceiver>();
		}

		/// <summary>
		/// Integer halves of the screen size, the point where the pad is hit.
		/// </summary>
		static readonly Vector2 Middle = new Vector2(Screen.width / 2, Screen.height / 2);

		[Fact]
		public void UIButtonDragMessageSendsTheDragsThatStartOnIt()
		{
			var receiver = Touchable(out var target);
			var drag = target.AddComponent<UIButtonDragMessage>();
			drag.m_Target = receiver.gameObject;
			FrameLoop.Run(1);

			Gesture.DragStart(Vector2.zero);
			Gesture.Drag(new Vector2(5f, 5f));
			// A drag starting at the corner misses the pad, so nothing is sent.
			Assert.Equal(Vector2.zero, receiver.Dragged);

			Gesture.DragStart(Middle);
			Gesture.Drag(Middle + new Vector2(10f, 4f));
			Gesture.DragEnd(Middle);
			// Only the (10,4) move counts; the drag after DragEnd adds nothing.
			Gesture.Drag(Middle);
			Assert.Equal(new Vector2(10f, 4f), receiver.Dragged);
		}

		[Fact]
		public void UIButtonShortTapMessageSendsTapsOnIt()
		{
			var receiver = Touchable(out var target);
			target.AddComponent<UIButtonShortTapMessage>().m_Target = receiver.gameObject;
			FrameLoop.Run(1);

			Gesture.ShortTap(Vector2.zero);
			Assert.Equal(-Vector2.one, receiver.Tapped);
			Gesture.ShortTap(Middle);
			Assert.Equal(Middle, receiver.Tapped);
		}

		[Fact]
		public void NGUIAtlasReplacerSwapsInTheManagersAtlas()
		{
			_ = Singleton<ResourceManager>.I;
			Singleton<ExtendAtlasManager>.I.LoadAtlasVersion();
			var common = new GameObject("Common Atlas").AddComponent<UIAtlas>();
			var window = new GameObject("Window");
			var sprite = new GameObject("Frame").AddComponent<UISprite>();
			sprite.transform.parent = window.transform;
			sprite.atlas = common;

			window.AddComponent<NGUIAtlasReplacer>();

			Assert.NotSame(common, sprite.atlas);
			Assert.Same(((GameObject)Resources.Load("NGUIAtlas/Common Atlas1")).GetComponent<UIAtlas>(), sprite.atlas);
		}

		[Fact]
		public void ExtendAtlasManagerFetchesTheAtlasesNotCachedAndRecordsThem()
		{
			// Clearing PlayerPrefs leaves no atlas recorded as cached, so the request must fetch
			// and record Common Atlas.
			PlayerPrefs.DeleteAll();
			_ = Singleton<ResourceManager>.I;
			Singleton<ExtendAtlasManager>.I.LoadAtlasVersion();
			bool done = false;

			Singleton<ExtendAtlasManager>.I.ChachAtlasRequest(() => done = true);
			FrameLoop.Run(3);

			Assert.True(done);
			// The record is a comma-terminated list of asset paths, here with one entry.
			Assert.Equal(AssetModel.NGUIAtlas.GetAssetPath("Common Atlas", 1) + ",", PlayerPrefs.GetString("CURRENT_CHACHED_ATLAS"));
		}

		[Fact]
		public void ScaleSwitcherShowsTheReversedParticlesWhenMirrored()
		{
			var go = new GameObject("Effect");
			var normal = new GameObject("N");
			var reverse = new GameObject("R");
			var switcher = go.AddComponent<ParticleSystemParentScaleToOnOffSwitcher>();
			Wire(switcher, "N", normal);
			Wire(switcher, "R", reverse);

			go.transform.localScale = new Vector3(-1f, 1f, 1f);
			FrameLoop.Run(1);
			// A negative x scale shows R and hides N; back at scale 1 they swap again.
			Assert.False(normal.activeSelf);
			Assert.True(reverse.activeSelf);

			go.transform.localScale = Vector3.one;
			FrameLoop.Run(1);
			Assert.True(normal.activeSelf);
			Assert.False(reverse.activeSelf);
		}

		[Fact]
		public void LayerToChildrenGivesTheChildrenTheUILayer()
		{
			var go = new GameObject("Effect") { layer = 30 };
			var child = new GameObject("Spark") { layer = 4 };
			child.transform.parent = go.transform;
			child.SetActive(false);
			go.AddComponent<ParticleSystemParentLayerToChildren>();

			FrameLoop.Run(1);

			// The inactive child takes the parent's layer, 30, after one frame.
			Assert.Equal(30, child.layer);
		}
	}
}
