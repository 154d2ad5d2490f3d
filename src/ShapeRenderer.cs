/*
 * Keeps one dynamic mesh on this object in step with a list of shapes. It rebuilds them all in
 * LateUpdate when one shape reports a change, and rebuilds every shape each frame outside play
 * mode. Each shape's control points are copied into VertexInfo records, padded with a neighbour at
 * each end and sampled along Bézier curves. A stroke generator then walks those samples four at a
 * time and emits quads into submesh 1, while fill belongs to submesh 0, matching the material
 * order set by UpdateMaterials. The generators and the scratch list are static, so all instances
 * share them and each call clears or reconfigures them first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VectorShapes;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
[ExecuteInEditMode]
public class ShapeRenderer : MonoBehaviour
{
	/// <summary>
	/// Its forward vector is passed to the fill step whenever a shape is rebuilt. On the processor
	/// path it also maps screen-space strokes to pixels and back.
	/// </summary>
	public Camera cam;

	private MeshFilter _meshFilter;

	/// <summary>
	/// Looks the component up once and caches it; Unity's overloaded null check makes the getter
	/// fetch again after the cached component is destroyed.
	/// </summary>
	public MeshFilter meshFilter
	{
		get
		{
			if(!_meshFilter)
			{
				_meshFilter = GetComponent<MeshFilter>();
			}
			return _meshFilter;
		}
	}

	private MeshRenderer _meshRenderer;

	public MeshRenderer meshRenderer
	{
		get
		{
			if(!_meshRenderer)
			{
				_meshRenderer = GetComponent<MeshRenderer>();
			}
			return _meshRenderer;
		}
	}

	public Material strokeMaterial;
	public Material fillMaterial;
	/// <summary>
	/// When set, strokes are emitted as centre-line vertices with neighbour data, and the miter
	/// limit goes through a property block. When clear, the finished outline is built here.
	/// </summary>
	public bool useShader;

	[SerializeField]
	public List<Shape> shapes = new List<Shape>();

	/// <summary>
	/// Owned by this component: created in LateUpdate, flagged DontSave so it is never written into
	/// the scene, and destroyed in OnDestroy.
	/// </summary>
	private Mesh mesh;
	private MaterialPropertyBlock propertyBlock;

	public bool showWireframeMesh = false;

	/// <summary>
	/// Draws in the object's local space; with the preview off the gizmo colour is fully
	/// transparent, so nothing shows.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;

		if(mesh && mesh.vertexCount > 0)
		{
			Gizmos.color = showWireframeMesh ? new Color(1, 1, 1, 1f) : Color.clear;
			Gizmos.DrawMesh(mesh);

			Gizmos.color = showWireframeMesh ? new Color(1, 1, 1, 1f) : Color.clear;
			Gizmos.DrawWireMesh(mesh);
		}
	}

	void Start()
	{
		UpdateMaterials();
	}

	void OnDestroy()
	{
		if(mesh)
			DestroyImmediate(mesh);
	}

	/// <summary>
	/// Reused across frames and cleared before the shapes' geometry is appended.
	/// </summary>
	private VertexHelper vertexHelper = new VertexHelper();

	/// <summary>
	/// Missing components and the mesh are recreated before anything touches them, so the object
	/// still works after they are removed in the editor.
	/// </summary>
	void LateUpdate()
	{
		if(!meshRenderer)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		if(!meshFilter)
		{
			gameObject.AddComponent<MeshFilter>();
		}

		if(propertyBlock == null)
			propertyBlock = new MaterialPropertyBlock();

		if(!mesh)
		{
			mesh = new Mesh();
			mesh.hideFlags = HideFlags.DontSave;
			mesh.MarkDynamic();
			mesh.name = "Generated Mesh";
			meshFilter.sharedMesh = mesh;
		}

		if(!Application.isPlaying)
		{
			UpdateMaterials();
		}

		// Outside play mode the change flag is ignored and every shape is rebuilt each frame; in
		// play mode a change to one shape rebuilds them all, since they share the one mesh.
		bool regenerate = shapes.Exists(shape => shape.hasChanged) || !Application.isPlaying;
		if(regenerate)
		{
			vertexHelper.Clear(false);
		}
		for(int i = 0; i < shapes.Count; i++)
		{
			if(regenerate)
			{
				// Tangents are refreshed first because ReadVertexInfo copies them into the vertex
				// records.
				shapes[i].UpdateTangents();
				if(shapes[i].drawFill)
				{
					GenerateFillMesh(transform, shapes[i], vertexHelper, 0, cam.transform.forward, cam);
				}
				if(shapes[i].drawStroke)
				{
					IStrokeMeshGenerator strokeMeshGenerator = null;
					if(useShader)
					{
						switch(shapes[i].capType)
						{
						case StrokeCapType.Fill:
							strokeMeshGenerator = fillMeshGeneratorGpu;
							break;
						case StrokeCapType.Cut:
							strokeMeshGenerator = cutMeshGeneratorGpu;
							break;
						}

						// The block is refilled from the renderer before the write-back, so other
						// values already on the renderer survive while _MiterLimit is replaced.
						propertyBlock.Clear();
						meshRenderer.GetPropertyBlock(propertyBlock);
						propertyBlock.SetFloat("_MiterLimit", shapes[i].miterLimit);
						meshRenderer.SetPropertyBlock(propertyBlock);
					}
					else
					{
						switch(shapes[i].capType)
						{
						case StrokeCapType.Fill:
							// The processor generator is one static instance shared by all shapes,
							// so its limit is set per shape just before use.
							fillMeshGenerator.miterLimit = shapes[i].miterLimit;
							strokeMeshGenerator = fillMeshGenerator;
							break;
						case StrokeCapType.Cut:
							strokeMeshGenerator = cutMeshGenerator;
							break;
						}
					}

					// Stroke goes to submesh 1, the strokeMaterial slot.
					GenerateStrokeMesh(strokeMeshGenerator, transform, shapes[i], vertexHelper, 1, useShader, cam);
				}

				// Clears the change flag, so in play mode the shapes are skipped until one changes.
				shapes[i].ResetHasChanged();
			}
		}
		// Writes the accumulated vertices of all shapes into the mesh.
		if(regenerate)
		{
			vertexHelper.FillMesh(mesh);
		}
	}

	/// <summary>
	/// Assigns the array only when slot 0 or 1 differs, since each assignment replaces the
	/// renderer's material list.
	/// </summary>
	private void UpdateMaterials()
	{
		if(meshRenderer.sharedMaterials.Length != 2 || meshRenderer.sharedMaterials[0] != fillMaterial || meshRenderer.sharedMaterials[1] != strokeMaterial)
		{
			meshRenderer.sharedMaterials = new Material[] { fillMaterial, strokeMaterial };
		}
	}

	/// <summary>
	/// Scratch list shared by every GenerateStrokeMesh call; each call clears it first.
	/// </summary>
	private static List<VertexInfo> vertexInfo = new List<VertexInfo>();
	private static FillMeshGenerator fillMeshGenerator = new FillMeshGenerator();
	private static CutMeshGenerator cutMeshGenerator = new CutMeshGenerator();
	private static FillMeshGeneratorGPU fillMeshGeneratorGpu = new FillMeshGeneratorGPU();
	private static CutMeshGeneratorGPU cutMeshGeneratorGpu = new CutMeshGeneratorGPU();

	/// <summary>
	/// Builds one shape's stroke into the given submesh. It reads and subdivides the points,
	/// optionally maps them to screen space, then slides a four-point window so each generator call
	/// draws the segment between the middle two points, with the outer two as neighbours.
	/// </summary>
	public static void GenerateStrokeMesh(IStrokeMeshGenerator meshGenerator, Transform shapeTransform, Shape shape, VertexHelper vertexHelper, int submesh, bool useShader, Camera camera)
	{
		if(shape.GetPointCount() < 2)
		{
			return;
		}

		vertexInfo.Clear();

		ReadVertexInfo(shape, vertexInfo);
		SubdivideVertices(vertexInfo, shape.isClosed, shape.bezierSubdivisions);

		// On the processor path, screen-space lines are built in pixel coordinates with depth in
		// z, so stroke widths count as pixels.
		if(!useShader && shape.lineType == StrokeLineType.ScreenSpace)
		{
			for(int i = 0; i < vertexInfo.Count; i++)
			{
				var v = vertexInfo[i];

				v.position = camera.WorldToScreenPoint(shapeTransform.TransformPoint(v.position));

				vertexInfo[i] = v;
			}
		}

		// Only vertices added from this count onward are mapped back.
		int startVertex = vertexHelper.currentVertCount;
		vertexHelper.currentSubmesh = submesh;
		// A padded list of n points gives n - 3 windows; e.g. points 0..5 give windows at 0, 1 and
		// 2, drawing segments 1-2, 2-3 and 3-4.
		for(int i = 0; i < vertexInfo.Count - 3; i++)
		{
			meshGenerator.DrawPoints(vertexHelper, vertexInfo[i], vertexInfo[i + 1], vertexInfo[i + 2], vertexInfo[i + 3]);
		}
		if(!useShader && shape.lineType == StrokeLineType.ScreenSpace)
		{
			// Converting back through the same camera, with the depth kept in z, returns the
			// vertices to the shape's local space.
			for(int i = startVertex; i < vertexHelper.positions.Count; i++)
			{
				vertexHelper.positions[i] = shapeTransform.InverseTransformPoint(camera.ScreenToWorldPoint(vertexHelper.positions[i]));
			}
		}
	}

	public static void GenerateFillMesh(Transform shapeTransform, Shape shape, VertexHelper vertexHelper, int submesh, Vector3 viewDir, Camera camera)
	{
		if(shape.GetPointCount() < 3)
		{
			return;
		}
	}

	/// <summary>
	/// Closed shapes wrap the index. Open shapes mirror the end segment past either end, e.g. (0,0)
	/// and (1,0) give (-1,0) for index -1. The other fields come from the end point.
	/// </summary>
	static public VertexInfo GetSingleVertexInfo(List<VertexInfo> vertices, int pointId, bool isClosed)
	{
		var point = new VertexInfo();
		if(isClosed)
		{
			var realID = MathUtils.CircularModulo(pointId, vertices.Count);
			point = vertices[realID];
		}
		else
		{
			if(pointId < 0)
			{
				point = vertices[0];
				point.position += vertices[0].position - vertices[1].position;
			}
			else if(pointId > vertices.Count - 1)
			{
				point = vertices[vertices.Count - 1];
				point.position += vertices[vertices.Count - 1].position - vertices[vertices.Count - 2].position;
			}
			else
			{
				point = vertices[pointId];
			}
		}

		return point;
	}

	/// <summary>
	/// Appends one record per control point. posOnLine is then set to the running straight-line
	/// distance between control points times textureTiling, counted from the first point or, with
	/// textureStartAtEnd, from the last. E.g. x = 0, 3, 7 with tiling 2 give 0, 6, 14, or 14, 8, 0
	/// reversed.
	/// </summary>
	static public void ReadVertexInfo(Shape shape, List<VertexInfo> vertexInfo)
	{
		var info = new VertexInfo();

		int vertexCount = shape.GetPointCount();
		for(int i = 0; i < vertexCount; i++)
		{
			info.position = shape.GetPosition(i);
			info.inTangent = shape.GetInTangent(i);
			info.outTangent = shape.GetOutTangent(i);
			info.color = shape.GetStrokeColor(i);
			info.strokeWidth = shape.GetStrokeWidth(i);
			info.type = shape.GetPointType(i);
			vertexInfo.Add(info);
		}

		float lineDist = 0;
		if(shape.textureStartAtEnd)
		{
			for(int i = vertexCount - 1; i >= 0; i--)
			{
				if(i < vertexCount - 1)
				{
					lineDist += (shape.GetPosition(i) - shape.GetPosition(i + 1)).magnitude * shape.textureTiling;
				}

				info = vertexInfo[i];
				info.posOnLine = lineDist;
				vertexInfo[i] = info;
			}
		}
		else
		{
			for(int i = 0; i < vertexCount; i++)
			{
				if(i > 0)
				{
					lineDist += (shape.GetPosition(i) - shape.GetPosition(i - 1)).magnitude * shape.textureTiling;
				}

				info = vertexInfo[i];
				info.posOnLine = lineDist;
				vertexInfo[i] = info;
			}
		}
	}

	/// <summary>
	/// Wraps the index with CircularModulo for loops and clamps it to the list's ends otherwise.
	/// </summary>
	static int GetListId(IList list, int pointId, bool loop)
	{
		if(loop)
		{
			return MathUtils.CircularModulo(pointId, list.Count);
		}

		if(pointId < 0)
			return 0;
		else if(pointId > list.Count - 1)
			return list.Count - 1;
		else return pointId;
	}

	/// <summary>
	/// Pads the list with one neighbour at each end, after first appending a copy of point 0 for
	/// closed shapes. Each span with a non-corner end is replaced by evenly spaced Bézier samples.
	/// With 4 subdivisions, span A-B becomes samples at t = 0, 0.25, 0.5 and 0.75, followed by B.
	/// </summary>
	static public void SubdivideVertices(List<VertexInfo> vertices, bool isClosed, int subdivisions)
	{
		//check valid shape
		if(vertices.Count < 2) return;

		//subdivision should be at least 1
		subdivisions = Mathf.Max(subdivisions, 1);

		if(isClosed)
		{
			vertices.Add(GetSingleVertexInfo(vertices, 0, isClosed));
		}
		vertices.Insert(0, GetSingleVertexInfo(vertices, isClosed ? -2 : -1, isClosed));
		vertices.Add(GetSingleVertexInfo(vertices, isClosed ? 2 : vertices.Count, isClosed));

		// The padding points copy the end points' types, so these flags tell whether each end is a
		// corner.
		bool skipFirst = vertices[0].type != ShapePointType.Corner;
		bool skipLast = vertices[vertices.Count - 1].type != ShapePointType.Corner;
		for(int i = 0; i < vertices.Count - 1; i++)
		{
			VertexInfo p1 = vertices[i];
			VertexInfo p2 = vertices[i + 1];

			//corners shouldn't get subdivided
			if(p1.type == ShapePointType.Corner && p2.type == ShapePointType.Corner)
			{
				continue;
			}

			for(int j = 0; j < subdivisions; j++)
			{
				// t = j / subdivisions never reaches 1; the span's end point is the next entry.
				float d = Mathf.InverseLerp(0f, subdivisions, j);
				VertexInfo newP = p1;
				newP.position = BezierUtils.GetPointOnBezierCurve(d, p1.position, p1.position + p1.outTangent, p2.position + p2.inTangent, p2.position);
				newP.strokeWidth = Mathf.Lerp(p1.strokeWidth, p2.strokeWidth, d);
				newP.color = Color.Lerp(p1.color, p2.color, d);
				newP.posOnLine = Mathf.Lerp(p1.posOnLine, p2.posOnLine, d);

				// At j = 0 the sample lies at p1 itself and overwrites it; later samples are
				// inserted after it.
				if(j == 0)
					vertices[i] = newP;
				else
					vertices.Insert(i + j, newP);
			}

			// Together with the loop's i++, this lands i on p2 at its shifted index, so inserted
			// samples never start a span.
			i += subdivisions - 1;
		}

		// A smooth start keeps only the sample just before the first real point as its neighbour;
		// e.g. with 4 subdivisions, the padding and the samples at 0.25 and 0.5 are removed.
		if(skipFirst)
		{
			vertices.RemoveRange(0, subdivisions - 1);
		}
		// A smooth end drops the samples between the last real point and the trailing padding,
		// which stays as the last neighbour.
		if(skipLast)
		{
			vertices.RemoveRange(vertices.Count - subdivisions + 1 - 1, subdivisions - 1);
		}
	}
}
