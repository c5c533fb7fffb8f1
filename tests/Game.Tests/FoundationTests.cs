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
			FrameLoop.Run(1);

			var mesh = go.GetComponent<MeshFilter>().sharedMesh;
			var v = mesh.vertices;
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
			Wire(anim, "duration", 0.3f); // 0.05 s a tile
			var renderer = go.GetComponent<ParticleSystemRenderer>();

			FrameLoop.Run(1);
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

			Assert.Equal("ab*c*", input.value);
		}
	}
}
