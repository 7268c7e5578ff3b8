// The start. It does Unity's part and no more: makes the objects, sets the fields as the inspector
// would, and calls Start, then Update, through SendMessage.
// dotnet run --project example -- 'Text=Hi\nthere' Alignment=Center Anchor=UpperCenter OutlineDetail=4
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// A font of printable ASCII, every glyph 10 wide and 10 high, in Unity's CharacterInfo
	/// convention vert = Rect(x, top, width, -height); uv lays the glyphs on a 16 x 6 atlas.
	/// </summary>
	public static Font MakeFont()
	{
		Font font = new Font();
		font.characterInfo = new CharacterInfo[95];
		for(int i = 0; i < font.characterInfo.Length; i++)
		{
			font.characterInfo[i].index	= ' ' + i;
			font.characterInfo[i].uv	= new Rect(i % 16 / 16.0F, i / 16 / 6.0F, 1 / 16.0F, 1 / 6.0F);
			font.characterInfo[i].vert	= new Rect(0, 60, 10, -10);
			font.characterInfo[i].width	= 10;
		}
		return font;
	}

	/// <summary>
	/// A GameObject with a MeshFilter, a MeshRenderer and MyDynamicFont, whose public fields are
	/// set from Name=Value pairs (Text=Hi sets _Text) as the inspector would.
	/// </summary>
	public static GameObject MakeText(params string[] fields)
	{
		GameObject gameObject = new GameObject("text");
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		MyDynamicFont text = gameObject.AddComponent<MyDynamicFont>();
		text._Font = MakeFont();
		text._GlowMaterial = new Material();
		foreach(string field in fields)
		{
			string[] pair = field.Split('=', 2);
			FieldInfo info = typeof(MyDynamicFont).GetField("_" + pair[0]);
			info.SetValue(text, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, pair[1])
				: Convert.ChangeType(pair[1], info.FieldType, CultureInfo.InvariantCulture));
		}
		return gameObject;
	}

	static void Main(string[] args)
	{
		Application.isPlaying = true;
		GameObject gameObject = MakeText(args);
		gameObject.SendMessage("Start");
		gameObject.SendMessage("Update");

		Mesh mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv2 = mesh.uv2;
		Console.WriteLine("vertices " + vertices.Length + ", indices " + mesh.triangles.Length);
		// Glyph corners are the vertices whose uv2 is not the (100,100) marker, four a glyph.
		int glyph = 0;
		for(int i = 0; i < vertices.Length; i += 4)
		{
			if(uv2[i].x != 100)
				Console.WriteLine("glyph " + glyph++ + ": " + vertices[i] + " " + vertices[i + 1] + " " + vertices[i + 2] + " " + vertices[i + 3]);
		}

		GameObject ads = new GameObject("ads");
		ads.AddComponent<MyGoogleAd>();
		ads.SendMessage("Start");
		ads.GetComponent<MyGoogleAd>().HideAdd();
	}
}
