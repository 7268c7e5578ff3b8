/*
 * Builds a mesh of textured quads for a string from a dynamic Font's per-character glyph
 * rectangles, stacking optional drop-shadow copies, a ring of outline copies and glow fans behind
 * each glyph. Start chooses or creates the Mesh the MeshFilter shows (a private copy in edit mode)
 * and, in Play Mode, can add a glow child object. Start and Update then call UpdateMesh, which
 * refills reused vertex, color, UV and index arrays and hands them to that Mesh. UpdateMesh lays
 * characters out left to right, starting a new line at a marker character, then shifts each vertex
 * block by an anchor offset from GetAnchorOffset plus a per-line alignment offset. That shifting
 * pass needs the per-line character counts to match the order of the vertex blocks.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyDynamicFont : MonoBehaviour
{
	/// <summary>
	/// UpdateMesh rewrites each literal backslash followed by n in this field, in place, into the
	/// internal line-break marker, so after the first rebuild the field holds the marker instead of
	/// those two characters.
	/// </summary>
	public string			_Text		= "Hello World";
	public Color			_TextColor	= Color.white;
	public Font				_Font;	
	public TextAlignment	_Alignment		= TextAlignment.Left;	
	public TextAnchor		_Anchor;
	public float			_LineSpacing	= 1.0F;
	/// <summary>
	/// UpdateMesh clamps this to 1..64; it is also the length of the per-line arrays below.
	/// </summary>
	public int				_MaxLines		= 8;
	public float			_KerningOffset 	= 0.0f;
	
	public float			_OutlineWidth	= 0.01f;
	public Color			_OutlineColor	= Color.black;
	/// <summary>
	/// Each detail count is clamped to 0..64 on every rebuild; zero turns that layer off and adds
	/// no vertices.
	/// </summary>
	public int				_OutlineDetail	= 12;
	
	public Vector3			_DropShadowVector	= new Vector3(1.0f, -1.0f, 1.0f);
	public Color			_DropShadowColor	= Color.black;
	/// <summary>
	/// Each shadow quad's corners move by width*(scale-1) and |height|*(scale-1); a value of 1
	/// leaves the quad at the glyph's size.
	/// </summary>
	public float			_DropShadowScale	= 1.0f;
	/// <summary>
	/// Total shift of the last shadow layer; the layers before it are spaced evenly along it.
	/// </summary>
	public Vector3			_DropShadowOffset	= new Vector3(0.1f, -0.1f, 0.1f);
	public int				_DropShadowDetail	= 0;
	
	[Tooltip("Only works in Play Mode")]
	public bool				_Glow		= false;
	public float			_GlowSize	= 1.5f;
	public Color			_GlowColor	= Color.white;
	public Color			_GlowColorOuter	= Color.white;
	public int				_GlowDetail	= 0;
	public Material			_GlowMaterial;
	/// <summary>
	/// Created only in Start, and only when _Glow is set in Play Mode; otherwise it stays null.
	/// </summary>
	private GameObject 		_GlowMeshObject;
	private Mesh			_GlowMesh;
	
	/// <summary>
	/// Text as of the last Update, so that Play Mode rebuilds only when _Text changes.
	/// </summary>
	private string			_OldText	= string.Empty;
	private MeshFilter		_MeshFilter;
	private Mesh 			_Mesh;
	/// <summary>
	/// Reused across rebuilds and reallocated only when the vertex count changes; colors and both
	/// UV arrays always match vertices in length.
	/// </summary>
	private Vector3[]		vertices	= new Vector3[0];
	private Color[]			colors		= new Color[0];
	private Vector2[] 		uvs			= new Vector2[0];
	private Vector2[] 		uvs2		= new Vector2[0];
	private int[] 			triangles	= new int[0];
	/// <summary>
	/// Per-line character count and summed advance width, sized to _MaxLines and zeroed before each
	/// layout.
	/// </summary>
	private int[]			charactersPerLine	= new int[32];
	private float[]			totalWidth			= new float[32];
	
	/// <summary>
	/// Empty mesh used in edit mode when the MeshFilter has no shared mesh to copy.
	/// </summary>
	private static Mesh CreateBlankMesh()
	{
		Mesh mesh = new Mesh();
		
		mesh.vertices 	= new Vector3[0];
		mesh.triangles 	= new int[0];
		mesh.uv 		= new Vector2[0];
		
		return mesh;
	}

	// Use this for initialization
	void Start () 
	{
		// Once a mesh or filter is set, Start returns at once, so a later call keeps the mesh
		// already in use.
		if(_Mesh!=null || _MeshFilter!=null)
		{
			return;
		}
		
		_MeshFilter = gameObject.GetComponent<MeshFilter>();
		if(!Application.isPlaying)
		{			
			// In edit mode the shared mesh is copied with Instantiate and the copy is assigned, so
			// rebuilds write into that copy, not into the mesh the filter referenced.
			if(_MeshFilter.sharedMesh!=null)
			{
				_MeshFilter.mesh= _Mesh = (Mesh)Instantiate(_MeshFilter.sharedMesh);
				
			}else{
				_MeshFilter.mesh= _Mesh = CreateBlankMesh();
			}
		}else{
			// In Play Mode the filter's mesh property is used, which Unity hands out as a
			// per-object instance.
			_Mesh = _MeshFilter.mesh;
		}
		
		//Create Glow
		if(_Glow && Application.isPlaying)
		{
			_GlowMeshObject = new GameObject("glow");
			_GlowMeshObject.transform.parent = transform;
			_GlowMeshObject.transform.localPosition = new Vector3(0.0F, 0.0F, 1.0F);
			_GlowMeshObject.transform.localRotation = Quaternion.identity;
			_GlowMeshObject.transform.localScale = Vector3.one;
			_GlowMesh = _GlowMeshObject.AddComponent<MeshFilter>().mesh;
			Debug.LogWarning(_GlowMesh.ToString());
			_GlowMeshObject.AddComponent<MeshRenderer>();
			_GlowMeshObject.GetComponent<Renderer>().material = _GlowMaterial;
		}
		
		UpdateMesh();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Outside Play Mode the mesh is rebuilt every frame so inspector edits show at once; in
		// Play Mode only a text change triggers a rebuild, so changing other fields alone is not
		// applied.
		if(_OldText != _Text || !Application.isPlaying )
		{
			UpdateMesh();
		}
		// Stored after UpdateMesh, which may have rewritten _Text, so the next frame compares
		// against the rewritten text and does not rebuild again.
		_OldText	= _Text;
	}
	
	private void UpdateMesh()
	{
		// Character code 0xA7 is the internal line-break marker; that character typed directly
		// into _Text also breaks the line.
		char lineBreakCharacter = (char) 0xA7;
		
		// Example: A, backslash, n, B (4 characters) becomes A, marker, B (3 characters), and the
		// arrays below are sized for 3 characters.
		_Text = _Text.Replace("\\n", lineBreakCharacter.ToString() );
		
		//Detail clamp
		if(_OutlineDetail <0)
			_OutlineDetail =0;
		else if(_OutlineDetail >64)
			_OutlineDetail = 64;
		
		if(_DropShadowDetail <0)
			_DropShadowDetail =0;
		else if(_DropShadowDetail >64)
			_DropShadowDetail = 64;
		
		if(_GlowDetail <0)
			_GlowDetail =0;
		else if(_GlowDetail >64)
			_GlowDetail = 64;
		
		if(_MaxLines <1)
			_MaxLines =1;
		else if(_MaxLines >64)
			_MaxLines = 64;
		
		
		Vector3 	cursorPosition = Vector3.zero;
		
		int			shadowVertCount	= _DropShadowDetail * 4;
		int			glowVertCount	= _GlowDetail * 8;
		// A character's block holds the 4 glyph corners first, then 4 per shadow copy, then 4 per
		// outline copy, then 8 per glow copy. Example with the defaults (outline 12, shadow 0,
		// glow 0): 4 + 48 = 52 per character, so "Hello World" needs 572 vertices.
		int 		vertsPerCharacter = 	4 	+ 	// original
			_OutlineDetail * 4	+ 	// outline
			
				shadowVertCount + 	//shadow
				glowVertCount;
				
		int 		vertexCount = _Text.Length * vertsPerCharacter;
		
		//Create new arrays if there is a difference
		if(vertexCount != vertices.Length)
		{
			vertices 	= new Vector3[vertexCount];
			colors		= new Color[vertices.Length];
			uvs 		= new Vector2[vertices.Length];
			uvs2		= new Vector2[vertices.Length];
			// Each 4-vertex quad uses 6 indices and each 8-vertex glow fan uses 12, so there are
			// exactly 3/2 as many indices as vertices; 572 vertices give 858 indices.
			triangles 	= new int[vertices.Length *3/2];
		}
		// Line-break slots are not written, so a reused array is cleared first: a former glyph's
		// vertices and triangles must not stay in such a slot.
		System.Array.Clear(vertices, 0, vertices.Length);
		System.Array.Clear(triangles, 0, triangles.Length);
		
		// Every vertex starts with uv2 (100,100); only the 4 glyph corners get 0..1 values below,
		// which sets glyph vertices apart from shadow, outline, glow and blank slots.
		for(int i = 0; i<uvs2.Length; i++)
		{
			uvs2[i]	 = Vector2.one * 100;
		}
		
		//count characters per line
		if(charactersPerLine.Length != _MaxLines)
		{
			// Reallocated only when _MaxLines changes; the loop after this zeroes the arrays
			// either way.
			charactersPerLine	= new int[_MaxLines ];
			totalWidth			= new float[_MaxLines ];
		}
		
		
		//clear line array information
		for(int i = 0;i <_MaxLines; i++)
		{
			charactersPerLine	[i]	= 0;
			totalWidth[i]	= 0.0F;
			
		}
		int strLine = 0;
		// z given to outline and glow copies through extraOffset.z; glyph quads keep z 0, and
		// shadow copies take the z of their shadow offset.
		float zCoord = 0.1F;
		float zCoord2 = 0.1F;
		// Offset of the first glow vertex inside a character block, after the glyph, shadow and
		// outline vertices.
		int normalVertCount = _OutlineDetail * 4 + shadowVertCount +4;
		// Index buffer layout: shadow triangles for all characters, then glow, then outline, then
		// one glyph quad per character, so glyphs are emitted last. Example: "Hi" with 12 outline
		// copies has 144 background indices, and glyph i=1 starts at index 150.
		int backgroundTrisCounter  = (_OutlineDetail*6 + _DropShadowDetail*6 + _GlowDetail*12)*_Text.Length;
		for(int i = 0;i < _Text.Length; i++)
		{
			// First vertex of character i's block; blocks follow text order, which the alignment
			// pass relies on.
			int vertCount = vertsPerCharacter * i;
			int extraVertsCount = 0;
			bool isNewLine = false;
			// A marker on the last allowed line ends the layout. Otherwise the marker's own slots
			// stay zero, and it is counted on the line it opens.
			if(_Text[i] == lineBreakCharacter)
			{
				isNewLine = true;
				strLine++;
				if(strLine == _MaxLines)
					break;
				cursorPosition.y -= _LineSpacing;
				cursorPosition.x = 0;
			}
			
			CharacterInfo info;
			// A missing character only logs a warning; its quad is still built from whatever info
			// the call returned.
			if(  !_Font.GetCharacterInfo(_Text[i], out info) && _Text[i] != lineBreakCharacter)
			{
				Debug.LogWarning("char " + _Text[i]  +" not found");
			}
			
			Rect rectVertices = info.vert;
			Rect rectUvs = info.uv;
			Vector3 cursorPosExtra = Vector3.zero;//cursor extra vector
			if(!isNewLine)
			{
				Vector3 extraOffset = new Vector3(rectVertices.x, rectVertices.yMax ,0.0F);
				extraOffset.y -= 60.0F;//Pixel error correction
				int gCounter = 0;
				// Colors by slot: 0-3 get the text color, the next shadowVertCount get the shadow
				// color, slots from normalVertCount get glow colors, and the slots in between get
				// the outline color. Example with glow 1, outline 12 and no shadow: slots 52-55
				// get _GlowColorOuter and 56-59 get _GlowColor.
				for(int j = 0; j< vertsPerCharacter ;j++)
				{	
					if(j<4)//Text color
					{
						colors[j+vertCount] = _TextColor;
					}else if(j< shadowVertCount + 4)//Shadow
					{
						colors[j+vertCount]	= _DropShadowColor;
					}
					else if(j>=normalVertCount)//Glow
					{
						colors[j+vertCount] = _GlowColor;
						// gCounter walks each 8-vertex glow block: its four corners get the outer
						// color and its four centre copies the inner color.
						if(gCounter <4)
						{
							colors[j+vertCount] = _GlowColorOuter;
						}
						gCounter ++;
						if(gCounter>=8)
						{
							gCounter = 0;
						}
					}
					else//Outline
					{
						colors[j+vertCount]	= _OutlineColor;
					}
					
				}
	
				//Create original text mesh
				vertices[vertCount]		=	cursorPosition + extraOffset;
				// Together with the line above, the corners sit at (0,0), (0,-h), (w,-h) and (w,0)
				// from the glyph origin, and every layer repeats this corner order.
				vertices[vertCount+1]	=	cursorPosition + new Vector3(0.0F, -rectVertices.height ,0.0F) + extraOffset;	
				vertices[vertCount+2]	=	cursorPosition + new Vector3(rectVertices.width, -rectVertices.height, 0.0F) + extraOffset;
				vertices[vertCount+3]	=	cursorPosition + new Vector3(rectVertices.width, 0.0F ,0.0F) + extraOffset;
				
				//Create Drop shadow
				Vector3 shadowOffset = _DropShadowOffset / _DropShadowDetail;
				// Each layer adds one share of _DropShadowOffset, so layer j sits at (j+1)/detail
				// of it; offset (0.1,-0.1,0.1) with detail 2 gives shifts of 0.05 and 0.1. With
				// detail 0 the loop never runs and the quotient is unused.
				Vector3 shadowCursor = Vector3.zero;
				Vector2 shadowScale = new Vector2(rectVertices.width * (_DropShadowScale - 1.0F), Mathf.Abs(rectVertices.height) * (_DropShadowScale - 1.0F));
				for(int j = 0; j<_DropShadowDetail ; j++)
				{
					shadowCursor += shadowOffset;
					extraVertsCount = j*4 + vertCount;
					
					cursorPosExtra = cursorPosition + extraOffset + shadowCursor;
					
					vertices[4+extraVertsCount]		=	cursorPosExtra + new Vector3(-shadowScale.x, -shadowScale.y,-0.0F);
					vertices[5+extraVertsCount]	=	cursorPosExtra + new Vector3(0.0F, -rectVertices.height, 0.0F) + new Vector3(-shadowScale.x, shadowScale.y,-0.0F);
					vertices[6+extraVertsCount]	=	cursorPosExtra + new Vector3(rectVertices.width, -rectVertices.height , 0.0F) + new Vector3(shadowScale.x, shadowScale.y,-0.0F);
					vertices[7+extraVertsCount]	=	cursorPosExtra + new Vector3(rectVertices.width, 0.0F,0.0F)  + new Vector3(shadowScale.x, -shadowScale.y,-0.0F);					
				}
	
				//Create Outline
				extraOffset.z = zCoord;
				float ang = 0;
				// Outline copies are spaced evenly on a circle of radius _OutlineWidth; detail 4
				// places them at 0, 90, 180 and 270 degrees, offsets (r,0), (0,r), (-r,0) and
				// (0,-r).
				float angStep = (360.0F / _OutlineDetail) * Mathf.Deg2Rad;
				Vector3 outlinePos = Vector3.zero;
				for(int j = 0; j<_OutlineDetail; j++)
				{
					outlinePos = new Vector3(Mathf.Cos(ang) * _OutlineWidth , Mathf.Sin(ang) *_OutlineWidth, 0.0F);
					// The outline block starts after the glyph and shadow vertices of this
					// character.
					extraVertsCount = j*4 + vertCount + shadowVertCount;

					cursorPosExtra = cursorPosition + extraOffset + outlinePos;
					
					vertices[4+extraVertsCount]		=	cursorPosExtra;
					vertices[5+extraVertsCount]	=	cursorPosExtra + new Vector3(0.0F, -rectVertices.height ,0.0F);
					vertices[6+extraVertsCount]	=	cursorPosExtra + new Vector3(rectVertices.width, -rectVertices.height ,0.0F);
					vertices[7+extraVertsCount]	=	cursorPosExtra + new Vector3(rectVertices.width, 0.0F,0.0F);
					
					ang += angStep;
				}
				
				//Create Glow
				extraOffset.z = zCoord2;
				ang = 0;
				// Glow copies are spread the same way on a circle of radius _GlowSize.
				angStep = (360.0F / _GlowDetail) * Mathf.Deg2Rad;
				for(int j = 0; j<_GlowDetail; j++)
				{
					outlinePos = new Vector3(Mathf.Cos(ang) * _GlowSize , Mathf.Sin(ang) *_GlowSize, 0.0F);
					extraVertsCount = j*8 + vertCount + normalVertCount;

					cursorPosExtra = cursorPosition + extraOffset + outlinePos;
					
					vertices[extraVertsCount]		=	cursorPosExtra;
					vertices[1+extraVertsCount]	=	cursorPosExtra + new Vector3(0.0F, -rectVertices.height ,0.0F);
					vertices[2+extraVertsCount]	=	cursorPosExtra + new Vector3(rectVertices.width, -rectVertices.height, 0.0F);
					vertices[3+extraVertsCount]	=	cursorPosExtra + new Vector3(rectVertices.width, 0.0F,0.0F);

					// Slots 4-7 are four copies of the quad centre, one for each edge triangle of
					// the fan below.
					vertices[4+extraVertsCount]		=	cursorPosExtra + new Vector3(rectVertices.width*0.5F, -rectVertices.height*0.5F, 0.0F);
					vertices[5+extraVertsCount]		=	cursorPosExtra + new Vector3(rectVertices.width*0.5F, -rectVertices.height*0.5F, 0.0F);
					vertices[6+extraVertsCount]		=	cursorPosExtra + new Vector3(rectVertices.width*0.5F, -rectVertices.height*0.5F, 0.0F);
					vertices[7+extraVertsCount]		=	cursorPosExtra + new Vector3(rectVertices.width*0.5F, -rectVertices.height*0.5F, 0.0F);
					
					ang += angStep;
				}
	
				//UV Mapping for text
				Vector2 uvTopLeft		= new Vector2(rectUvs.x, rectUvs.y + rectUvs.height);
				// Corner UVs come from the glyph's rectangle in the font texture; uvMiddle, its
				// centre, goes to the glow fan centres.
				Vector2 uvBottomLeft	= new Vector2(rectUvs.x, rectUvs.y);
				Vector2 uvBottomRight	= new Vector2(rectUvs.x + rectUvs.width, rectUvs.y);
				Vector2 uvTopRight		= new Vector2(rectUvs.x + rectUvs.width, rectUvs.y + rectUvs.height);
				Vector2 uvMiddle		= new Vector2(rectUvs.x + rectUvs.width * 0.5F, rectUvs.y + rectUvs.height * 0.5F);
				// Glyphs marked flipped take the same four UVs in a different corner order; within
				// each branch, every layer copies the glyph quad's pattern.
				if(info.flipped)
				{	
					//Text Normal
					uvs	[vertCount+3]	= uvTopLeft;
					uvs	[vertCount]  	= uvBottomLeft;
					uvs	[vertCount+1]	= uvBottomRight;
					uvs	[vertCount+2]	= uvTopRight;
					
					// In both branches the glyph corners' uv2 is the unit square.
					uvs2[vertCount] = new Vector2(0.0F,0.0F);
					uvs2[vertCount+1] = new Vector2(0.0F,1.0F);
					uvs2[vertCount+2] = new Vector2(1.0F,1.0F);
					uvs2[vertCount+3] = new Vector2(1.0F,0.0F);
					
					//Outline Normal
					for(int j= 0 ; j<_OutlineDetail ; j++)
					{
						extraVertsCount = j*4 + shadowVertCount + vertCount;
						uvs	[7+extraVertsCount]		=	uvTopLeft;
						uvs	[4+extraVertsCount]		=	uvBottomLeft;
						uvs	[5+extraVertsCount]		=	uvBottomRight;
						uvs	[6+extraVertsCount]		=	uvTopRight;
	
					}	
					
					//DropShadow UV
					for(int j= 0 ; j<_DropShadowDetail ; j++)
					{
						extraVertsCount = j*4 + vertCount;
						uvs	[7+extraVertsCount]		=	uvTopLeft;
						uvs	[4+extraVertsCount]		=	uvBottomLeft;
						uvs	[5+extraVertsCount]		=	uvBottomRight;
						uvs	[6+extraVertsCount]		=	uvTopRight;
	
					}	
					
					//Glow UV
					for(int j= 0 ; j<_GlowDetail ; j++)
					{
						extraVertsCount = j*8 + vertCount + normalVertCount;
						uvs	[3+extraVertsCount]			=	uvTopLeft;
						uvs	[extraVertsCount]			=	uvBottomLeft;
						uvs	[1+extraVertsCount]			=	uvBottomRight;
						uvs	[2+extraVertsCount]			=	uvTopRight;
	
						uvs	[4+extraVertsCount]			=	uvMiddle;
						uvs	[5+extraVertsCount]			=	uvMiddle;
						uvs	[6+extraVertsCount]			=	uvMiddle;
						uvs	[7+extraVertsCount]			=	uvMiddle;
					}
					
				}else{
					//Text Normal
					uvs[0 + vertCount ]	= uvBottomLeft;
					uvs[1 + vertCount ]	= uvTopLeft;
					uvs[2 + vertCount ]	= uvTopRight;
					uvs[3 + vertCount ]	= uvBottomRight;
					
					uvs2[vertCount] = new Vector2(0.0F,0.0F);
					uvs2[vertCount+1] = new Vector2(0.0F,1.0F);
					uvs2[vertCount+2] = new Vector2(1.0F,1.0F);
					uvs2[vertCount+3] = new Vector2(1.0F,0.0F);
					
					//Outline Normal
					for(int j= 0 ; j<_OutlineDetail ; j++)
					{
						extraVertsCount = j*4 + shadowVertCount + vertCount;
						uvs	[4+extraVertsCount]		=	uvBottomLeft;
						uvs	[5+extraVertsCount]		=	uvTopLeft;
						uvs	[6+extraVertsCount]		=	uvTopRight;
						uvs	[7+extraVertsCount]		=	uvBottomRight;
	
					}	
					
					//DropShadow UV
					for(int j= 0 ; j<_DropShadowDetail ; j++)
					{
						extraVertsCount = j*4 + vertCount;
						uvs	[4+extraVertsCount]		=	uvBottomLeft;
						uvs	[5+extraVertsCount]		=	uvTopLeft;
						uvs	[6+extraVertsCount]		=	uvTopRight;
						uvs	[7+extraVertsCount]		=	uvBottomRight;
						
					}	
					
					//Glow UV
					for(int j= 0 ; j<_GlowDetail ; j++)
					{
						extraVertsCount = j*8 + vertCount + normalVertCount;
						uvs	[0+extraVertsCount]			=	uvBottomLeft;
						uvs	[1+extraVertsCount]			=	uvTopLeft;
						uvs	[2+extraVertsCount]			=	uvTopRight;
						uvs	[3+extraVertsCount]			=	uvBottomRight;
	
						uvs	[4+extraVertsCount]			=	uvMiddle;
						uvs	[5+extraVertsCount]			=	uvMiddle;
						uvs	[6+extraVertsCount]			=	uvMiddle;
						uvs	[7+extraVertsCount]			=	uvMiddle;
					}
					
				}
				
	
				//Vertices must appear in a clockwise order; the glyph comes after the background in the index buffer.
				int triCounter = (i * 6 ) + backgroundTrisCounter;
				triangles[triCounter]	= vertCount;		// v1	
				triangles[triCounter+1]	= vertCount+1;	// v2
				triangles[triCounter+2]	= vertCount+2;	// v3
				
				triangles[triCounter+3]	= vertCount;		// v1
				triangles[triCounter+4]	= vertCount+2;	// v3
				triangles[triCounter+5]	= vertCount+3;	// v4
				
				//Write Drop shadow triangles
				int triCounter2 = 0;
				
				// Shadow indices for character i start at i*6*detail, at the front of the index
				// buffer.
				triCounter = (i * 6 * _DropShadowDetail);
				for(int j = 0; j<_DropShadowDetail; j++)
				{
					triCounter2	= j * 6 + triCounter;
					extraVertsCount = j*4 + vertCount;
					
					triangles[triCounter2]		= 4+ extraVertsCount;		// v1	
					triangles[1+triCounter2]	= 5+ extraVertsCount;	// v2
					triangles[2+triCounter2]	= 6+ extraVertsCount;	// v3
					
					triangles[3+triCounter2]	= 4+ extraVertsCount;		// v1
					triangles[4+triCounter2]	= 6+ extraVertsCount;	// v3
					triangles[5+triCounter2]	= 7+ extraVertsCount;	// v4					
				}
				
				//Write Outline triangles
				int triCounter3 = _Text.Length * _DropShadowDetail * 6 + 6* _OutlineDetail * i + _GlowDetail * 12 * _Text.Length;
				// Outline indices start after all shadow and glow indices (length*shadow*6 +
				// length*glow*12), plus 6*detail for each earlier character.
				int triCounter4 = 0;
				for(int j= 0 ; j<_OutlineDetail ; j++)
				{
					triCounter4	= j * 6 + triCounter3;
					extraVertsCount = j*4 + shadowVertCount + vertCount;
			
					triangles[triCounter4]		= 4+ extraVertsCount;		// v1	
					triangles[1+triCounter4]	= 5+ extraVertsCount;		// v2
					triangles[2+triCounter4]	= 6+ extraVertsCount;		// v3
					
					triangles[3+triCounter4]	= 4+ extraVertsCount;		// v1
					triangles[4+triCounter4]	= 6+ extraVertsCount;		// v3
					triangles[5+triCounter4]	= 7+ extraVertsCount;		// v4
				}
				
				int triCounter5 = 0;
				// Glow indices follow all shadow indices, with 12*detail for each earlier
				// character.
				triCounter3 = _Text.Length * _DropShadowDetail * 6 + 12 * _GlowDetail * i;
				for(int j= 0 ; j<_GlowDetail ; j++)
				{
					triCounter5	= j*12 + triCounter3;
					extraVertsCount = j*8 + vertCount + normalVertCount;
			
					// Each glow copy is four triangles, one per quad edge, each joining two
					// corners to its own centre copy: (0,1,4), (1,2,5), (2,3,6), (3,0,7).
					triangles[triCounter5]		=  0 + extraVertsCount;		// v1	
					triangles[1+triCounter5]	=  1 + extraVertsCount;		// v2
					triangles[2+triCounter5]	=  4 + extraVertsCount;		// v3
					
					triangles[3+triCounter5]	=  1 + extraVertsCount;		// v1
					triangles[4+triCounter5]	=  2 + extraVertsCount;		// v3
					triangles[5+triCounter5]	=  5 + extraVertsCount;		// v4
					
					triangles[6+triCounter5]	=  2 + extraVertsCount;		// v1
					triangles[7+triCounter5]	=  3 + extraVertsCount;		// v3
					triangles[8+triCounter5]	=  6 + extraVertsCount;		// v4
					
					triangles[9+triCounter5]	=  3 + extraVertsCount;		// v1
					triangles[10+triCounter5]	=  0 + extraVertsCount;		// v3
					triangles[11+triCounter5]	=  7 + extraVertsCount;		// v4
				}
				
				
			}
			
			// strLine indexes arrays of _MaxLines entries, so text past the last of _MaxLines lines
			// is not drawn.
			charactersPerLine[strLine] ++;
			
			if(!isNewLine)
			{
				// Markers neither move the cursor nor add width; other characters add their
				// advance plus _KerningOffset to both.
				cursorPosition.x += info.width + _KerningOffset;
				totalWidth[strLine] += info.width + _KerningOffset;
			}
		}
		
		//Calculate offset with anchor and alignment
		float maxWidth = 0;
		float maxHeight = 0;
		Vector2 anchorOffset = Vector2.zero;
		
		int	numLines = 0;
		// maxWidth ends as the widest line; numLines ends one past the last line holding any
		// character, so an empty line between two others still counts.
		for(int i=0; i<charactersPerLine.Length; i++)
		{
			if(totalWidth[i] > maxWidth)
			{
				maxWidth = totalWidth[i];
			}
			maxHeight += _LineSpacing;
			
			if(charactersPerLine[i] > 0)
			{
				numLines = i+1;
			}
		}
		maxHeight = numLines * _LineSpacing;
		anchorOffset = GetAnchorOffset(maxWidth, maxHeight,numLines);
		
		
		//Calculate offset with alignment, and re-orient vertices
		int currentCounter = 0;
		// Walks the vertex blocks in text order, taking charactersPerLine[i] blocks for line i;
		// markers count on the line they open, so each block is shifted once. Center alignment
		// shifts a line by -width/2, Right by -width.
		for(int i = 0; i < charactersPerLine.Length; i++)
		{
			float alignmentOffset = 0;
			if(_Alignment == TextAlignment.Center)
				alignmentOffset =  -totalWidth[i] *0.5F;
			else if(_Alignment == TextAlignment.Right)
				alignmentOffset = -totalWidth[i];
			
			for(int j = 0; j < charactersPerLine[i]; j++)
			{
				for(int l = 0; l <vertsPerCharacter ; l++)
				{
					vertices[l+currentCounter] += new Vector3(anchorOffset.x + alignmentOffset, anchorOffset.y ,0.0F);
				}
				currentCounter += vertsPerCharacter;
			}
			
		}
		
		// The layout above still runs; with no mesh nothing is assigned.
		if(_Mesh == null)
		{
			Debug.LogError("Mesh is null");
			return;
		}
		// Clear drops the old indices before the new vertices are set, so a shorter vertex array
		// cannot clash with indices from the previous rebuild; triangles are set after vertices
		// for the same reason.
		_Mesh.Clear();
		_Mesh.vertices 	= vertices;
		_Mesh.triangles	= triangles;
		_Mesh.colors	= colors;
		_Mesh.uv		= uvs;
		_Mesh.uv2		= uvs2;
		
		_Mesh.RecalculateNormals();
	}
	
	
	Vector2 GetAnchorOffset(float pMaxWidth, float pTotalHeight, int pNumLines)
	{
		// In y, lower anchors raise the block by its full height, middle anchors by half and upper
		// anchors not at all. In x, the term offsets the per-line alignment shift and moves the
		// block by none, half or all of the widest line. Example: UpperRight with Right alignment
		// returns (0,0), so each line's right end lands at x 0 after its -width shift.
		switch(_Anchor)
		{
		case TextAnchor.LowerCenter:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(0, pTotalHeight);
			case TextAlignment.Left:
				return new Vector2(-pMaxWidth * 0.5F, pTotalHeight);

			case TextAlignment.Right:
				return new Vector2(pMaxWidth * 0.5F, pTotalHeight);
			}
			break;
		case TextAnchor.LowerLeft:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(pMaxWidth * 0.5F, pTotalHeight);
			case TextAlignment.Left:
				return new Vector2(0, pTotalHeight);
			case TextAlignment.Right:
				return new Vector2(pMaxWidth, pTotalHeight);
			}
			break;
		case TextAnchor.LowerRight:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(-pMaxWidth * 0.5F, pTotalHeight);
			case TextAlignment.Left:
				return new Vector2(-pMaxWidth, pTotalHeight);
			case TextAlignment.Right:
				return new Vector2(0, pTotalHeight);
			}
			break;
		case TextAnchor.MiddleCenter:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(0, pTotalHeight * 0.5F);
			case TextAlignment.Left:
				return new Vector2(-pMaxWidth * 0.5F, pTotalHeight * 0.5F);
			case TextAlignment.Right:
				return new Vector2(pMaxWidth * 0.5F, pTotalHeight * 0.5F);
			}
			break;
		case TextAnchor.MiddleLeft:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(pMaxWidth * 0.5F, pTotalHeight * 0.5F);
			case TextAlignment.Left:
				return new Vector2(0, pTotalHeight * 0.5F);
			case TextAlignment.Right:
				return new Vector2(pMaxWidth, pTotalHeight * 0.5F);
			}
			break;
		case TextAnchor.MiddleRight:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(-pMaxWidth * 0.5F, pTotalHeight * 0.5F);
			case TextAlignment.Left:
				return new Vector2(-pMaxWidth, pTotalHeight * 0.5F);
			case TextAlignment.Right:
				return new Vector2(0, pTotalHeight * 0.5F);
			}
			break;
		case TextAnchor.UpperCenter:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(0, 0);
			case TextAlignment.Left:
				return new Vector2(-pMaxWidth * 0.5F, 0);
			case TextAlignment.Right:
				return new Vector2(pMaxWidth * 0.5F, 0);
			}
			break;
		case TextAnchor.UpperLeft:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(pMaxWidth * 0.5F, 0);
			case TextAlignment.Left:
				return new Vector2(0, 0);
			case TextAlignment.Right:
				return new Vector2(pMaxWidth, 0);
			}
			break;
		case TextAnchor.UpperRight:
			switch(_Alignment)
			{
			case TextAlignment.Center:
				return new Vector2(-pMaxWidth * 0.5F, 0);
			case TextAlignment.Left:
				return new Vector2(-pMaxWidth, 0);
			case TextAlignment.Right:
				return new Vector2(0, 0);
			}
			break;
		}
		
		// Any anchor and alignment pair not matched above gets no offset.
		return Vector2.zero;
	}
}
