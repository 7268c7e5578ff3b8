/*
 * Checks, with the example's font of glyphs 10 wide and 10 high, the mesh that MyDynamicFont
 * builds: glyph quads and the outline, drop-shadow and glow copies placed around them, line
 * breaks, anchors and alignments, when Update rebuilds in play and edit mode, missing characters
 * and the ranges the detail counts are held to. Each test makes an object through Host, sets
 * fields as the inspector would, calls Start and Update, and reads the filter's shared mesh. The
 * counts trace as follows: with the default settings each character takes a slot of 52 vertices (4
 * for the glyph and 4 for each of its 12 outline copies) and 78 indices.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

// The example's font: every glyph 10 wide and 10 high, built downward from y 0.
public class MyDynamicFontTests
{
	/// <summary>
	/// The uv2 value that marks a vertex as not a glyph corner, such as an outline copy or an
	/// undrawn slot.
	/// </summary>
	static readonly Vector2 Marker = new Vector2(100, 100);

	[Fact]
	public void Start_BuildsAGlyphQuadPerCharacter()
	{
		Mesh mesh = Run(Text("Text=Hi", "KerningOffset=2"));

		Assert.Equal(104, mesh.vertices.Length);
		Assert.Equal(156, mesh.triangles.Length);
		Assert.Equal(new[] { new Vector3(0, -10, 0), new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, -10, 0) }, mesh.vertices[0..4]);
		// The second glyph begins at the first one's width of 10 plus the kerning of 2.
		Assert.Equal(new Vector3(12, -10, 0), mesh.vertices[52]);
		Rect uv = Program.MakeFont().characterInfo['H' - ' '].uv;
		Assert.Equal(new[] { new Vector2(uv.x, uv.y), new Vector2(uv.x, uv.y + uv.height), new Vector2(uv.x + uv.width, uv.y + uv.height), new Vector2(uv.x + uv.width, uv.y) }, mesh.uv[0..4]);
		// The glyph's own corners get the unit square in uv2, and the first outline vertex at
		// index 4 already carries the marker.
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), Marker }, mesh.uv2[0..5]);
		Assert.Equal(Color.white, mesh.colors[0]);
		// The glyph quads come last in the index buffer, after the 2 x 12 outline quads.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles[144..150]);
	}

	[Fact]
	public void FlippedGlyph_TakesItsUvCornersInTheOtherOrder()
	{
		MyDynamicFont text = Text("Text=H", "OutlineDetail=1");
		// CharacterInfo is a struct, so indexing the array changes the font the component holds;
		// the index is 'H' - ' ' because MakeFont puts ' ' + i at index i.
		text._Font.characterInfo['H' - ' '].flipped = true;
		Mesh mesh = Run(text);

		Rect uv = text._Font.characterInfo['H' - ' '].uv;
		Vector2[] order = { new Vector2(uv.x, uv.y), new Vector2(uv.x + uv.width, uv.y), new Vector2(uv.x + uv.width, uv.y + uv.height), new Vector2(uv.x, uv.y + uv.height) };
		Assert.Equal(order, mesh.uv[0..4]);
		// The outline copy takes its uv corners in the same flipped order as the glyph.
		Assert.Equal(order, mesh.uv[4..8]);
		Assert.Equal(new Vector2(0, 1), mesh.uv2[1]);
	}

	[Fact]
	public void Outline_CopiesTheGlyphOnACircle()
	{
		MyDynamicFont text = Text("Text=H", "OutlineDetail=4", "OutlineWidth=0.5");
		text._OutlineColor = new Color(0, 0, 1, 1);
		Mesh mesh = Run(text);

		// With four copies at radius 0.5, the glyph's corner (0, -10) is moved right, up, left and
		// down in turn, and z 0.1 sets the outline behind the glyph.
		Vector3[] corners = { new Vector3(0.5F, -10, 0.1F), new Vector3(0, -9.5F, 0.1F), new Vector3(-0.5F, -10, 0.1F), new Vector3(0, -10.5F, 0.1F) };
		for(int j = 0; j < 4; j++)
		{
			Near(corners[j], mesh.vertices[4 + j * 4]);
			Near(corners[j] + new Vector3(10, 10, 0), mesh.vertices[6 + j * 4]);
		}
		Assert.All(mesh.colors[4..20], c => Assert.Equal(text._OutlineColor, c));
		// The first outline copy's indices come first, and the glyph's follow after 4 copies times
		// 6 indices.
		Assert.Equal(new[] { 4, 5, 6, 4, 6, 7 }, mesh.triangles[0..6]);
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles[24..30]);
	}

	[Fact]
	public void DropShadow_StepsOutGrownAndComesFirst()
	{
		MyDynamicFont text = Text("Text=H", "OutlineDetail=0", "DropShadowDetail=2", "DropShadowScale=1.2");
		text._DropShadowOffset = new Vector3(0.2F, -0.2F, 0);
		text._DropShadowColor = new Color(1, 0, 0, 1);
		Mesh mesh = Run(text);

		// Going by these numbers, both shadow copies are 14 wide, centred at (5.1, -5.1) and then
		// at (5.2, -5.2), so they step along the offset; unlike the outline they stay at z 0.
		Near(new Vector3(-1.9F, -12.1F, 0), mesh.vertices[4]);
		Near(new Vector3(12.1F, 1.9F, 0), mesh.vertices[6]);
		Near(new Vector3(-1.8F, -12.2F, 0), mesh.vertices[8]);
		Near(new Vector3(12.2F, 1.8F, 0), mesh.vertices[10]);
		Assert.All(mesh.colors[4..12], c => Assert.Equal(text._DropShadowColor, c));
		Assert.Equal(new[] { 4, 5, 6, 4, 6, 7, 8, 9, 10, 8, 10, 11, 0, 1, 2, 0, 2, 3 }, mesh.triangles);
	}

	[Fact]
	public void Glow_AddsAFanPerGlyphAndAChildObject()
	{
		MyDynamicFont text = Text("Text=Hi", "OutlineDetail=0", "GlowDetail=1", "GlowSize=1", "Glow=true");
		text._GlowColor = new Color(1, 1, 0, 1);
		text._GlowColorOuter = new Color(0, 1, 0, 0);
		Mesh mesh = Run(text);

		// For each glyph, 4 glyph corners, 4 outer corners and 4 centre vertices give 12 vertices,
		// and 6 glyph indices plus a fan of 4 triangles give 18 indices.
		Assert.Equal(24, mesh.vertices.Length);
		Assert.Equal(36, mesh.triangles.Length);
		Near(new Vector3(1, -10, 0.1F), mesh.vertices[4]);
		Near(new Vector3(11, 0, 0.1F), mesh.vertices[6]);
		// The centre is the glyph's centre (5, -5) moved by the same step of 1 as the outer
		// corners.
		Assert.All(mesh.vertices[8..12], v => Near(new Vector3(6, -5, 0.1F), v));
		Assert.All(mesh.colors[4..8], c => Assert.Equal(text._GlowColorOuter, c));
		Assert.All(mesh.colors[8..12], c => Assert.Equal(text._GlowColor, c));
		// Each edge of the outer quad is joined to its own centre vertex.
		Assert.Equal(new[] { 4, 5, 8, 5, 6, 9, 6, 7, 10, 7, 4, 11 }, mesh.triangles[0..12]);

		Transform glow = text.transform.GetChild(0);
		Assert.Equal("glow", glow.gameObject.name);
		Assert.Equal(new Vector3(0, 0, 1), glow.localPosition);
		Assert.NotNull(glow.GetComponent<MeshFilter>());
		Assert.Same(text._GlowMaterial, glow.GetComponent<Renderer>().material);
	}

	[Fact]
	public void Lines_StartLowerAndAreAlignedByTheirOwnWidth()
	{
		// In a C# string "\\n" is a backslash and an n, as a typed inspector value would hold;
		// Start replaces it with the section sign.
		MyDynamicFont text = Text("Text=Hi\\nthere", "Alignment=Center", "Anchor=UpperCenter");
		Mesh mesh = Run(text);

		Assert.Equal("Hi\u00A7there", text._Text);
		// "Hi" is 20 wide, so centring puts it at -10. "there" is 50 wide and begins at slot 3
		// because the break keeps slot 2, whose uv2 is all marker; its line sits 1 lower.
		Assert.Equal(new Vector3(-10, -10, 0), mesh.vertices[0]);
		Assert.Equal(new Vector3(-25, -11, 0), mesh.vertices[3 * 52]);
		Assert.Equal(new Vector3(25, -11, 0), mesh.vertices[7 * 52 + 3]);
		Assert.All(mesh.uv2[104..156], uv => Assert.Equal(Marker, uv));

		// Lines past _MaxLines are not drawn.
		mesh = Run(Text("Text=a\\nb\\nc", "MaxLines=2", "OutlineDetail=0"));
		// Slot 2 holds 'b', whose line starts at x 0 and 1 lower; the second break and 'c' are
		// left zeroed and marked.
		Assert.Equal(new Vector3(0, -11, 0), mesh.vertices[8]);
		Assert.All(mesh.vertices[12..20], v => Assert.Equal(Vector3.zero, v));
		Assert.All(mesh.uv2[12..20], uv => Assert.Equal(Marker, uv));
	}

	[Fact]
	public void EveryAnchor_PutsTheBlockOnItsPointWithEveryAlignment()
	{
		// "Hi" over "there": 50 wide, 2 lines at spacing 1.
		foreach(TextAnchor anchor in System.Enum.GetValues<TextAnchor>())
		{
			foreach(TextAlignment alignment in System.Enum.GetValues<TextAlignment>())
			{
				Mesh mesh = Run(Text("Text=Hi\\nthere", "OutlineDetail=0", "Anchor=" + anchor, "Alignment=" + alignment));
				Vector2[] uv2 = mesh.uv2;
				Vector3[] glyphs = mesh.vertices.Where((v, i) => !uv2[i].Equals(Marker)).ToArray();
				// The anchor's order gives its column as value % 3 and its row as value / 3;
				// LowerRight (8), for example, must give left -50 and a top at y 2.
				float left = -25 * ((int)anchor % 3);
				float top = (int)anchor / 3;
				Assert.True(left == glyphs.Min(v => v.x) && left + 50 == glyphs.Max(v => v.x) && top == glyphs.Max(v => v.y), anchor + " " + alignment);
			}
		}
	}

	[Fact]
	public void PlayMode_UpdateRebuildsOnlyWhenTheTextChanges()
	{
		MyDynamicFont text = Text("Text=Hi");
		Run(text);
		// In play mode a change of colour alone does not rebuild the mesh, while a change of text
		// does.
		text._TextColor = new Color(1, 0, 0, 1);
		text.gameObject.SendMessage("Update");
		Assert.Equal(Color.white, text.GetComponent<MeshFilter>().sharedMesh.colors[0]);

		text._Text = "Ho";
		text.gameObject.SendMessage("Update");
		Assert.Equal(text._TextColor, text.GetComponent<MeshFilter>().sharedMesh.colors[0]);
	}

	[Fact]
	public void EditMode_StartCopiesTheFiltersMeshAndUpdateRebuildsEveryFrame()
	{
		MyDynamicFont original = Text("Text=Hi");
		// Building in edit mode, then sharing that mesh with a second object, checks that Start
		// gives the second object its own copy and leaves the first mesh neither destroyed nor
		// altered.
		Mesh old = Run(original, false);
		// A duplicated object's filter shares the original's mesh.
		MyDynamicFont text = Text("Text=Hi");
		text.GetComponent<MeshFilter>().sharedMesh = old;
		Mesh mesh = Run(text, false);

		Assert.False(old == null);
		Assert.NotSame(old, mesh);
		Assert.Equal(104, mesh.vertices.Length);
		text._TextColor = new Color(1, 0, 0, 1);
		text.gameObject.SendMessage("Update");
		Assert.Equal(text._TextColor, mesh.colors[0]);
		Assert.Equal(Color.white, old.colors[0]);
	}

	[Fact]
	public void EditMode_ALineBreakInAFormerGlyphsSlotLeavesNothingOfIt()
	{
		MyDynamicFont text = Text("Text=Hi!", "Anchor=MiddleCenter");
		Run(text, false);
		text._Text = "H\\n!";
		text.gameObject.SendMessage("Update");
		// The result after these Updates must equal a fresh build of the same text.
		text.gameObject.SendMessage("Update");

		Mesh fresh = Run(Text("Text=H\\n!", "Anchor=MiddleCenter"), false);
		Assert.Equal(fresh.vertices, text.GetComponent<MeshFilter>().sharedMesh.vertices);
		Assert.Equal(fresh.triangles, text.GetComponent<MeshFilter>().sharedMesh.triangles);
	}

	[Fact]
	public void MissingCharacter_IsWarnedAboutAndTheRestBuilds()
	{
		Mesh mesh = null;
		// The font holds only printable ASCII, so é is missing: it is reported, keeps its slot of
		// 52 vertices and adds no width, so the second H starts at x 10.
		string output = Output(() => mesh = Run(Text("Text=H\u00E9H")));

		Assert.Contains("char \u00E9 not found", output);
		Assert.Equal(3 * 52, mesh.vertices.Length);
		Assert.Equal(new Vector3(10, -10, 0), mesh.vertices[2 * 52]);
	}

	[Fact]
	public void DetailCountsAndMaxLines_AreHeldInRange()
	{
		// Detail counts are held to 0 to 64 and _MaxLines to 1 to 64; the high case adds 4
		// outline, 4 shadow and 8 glow vertices for each of the 64 steps.
		MyDynamicFont low = Text("Text=H", "OutlineDetail=-3", "DropShadowDetail=-1", "GlowDetail=-2", "MaxLines=0");
		Assert.Equal(4, Run(low).vertices.Length);
		Assert.Equal((0, 0, 0, 1), (low._OutlineDetail, low._DropShadowDetail, low._GlowDetail, low._MaxLines));

		MyDynamicFont high = Text("Text=H", "OutlineDetail=65", "DropShadowDetail=100", "GlowDetail=70", "MaxLines=99");
		Assert.Equal(4 + 64 * 4 + 64 * 4 + 64 * 8, Run(high).vertices.Length);
		Assert.Equal((64, 64, 64, 64), (high._OutlineDetail, high._DropShadowDetail, high._GlowDetail, high._MaxLines));
	}
}
