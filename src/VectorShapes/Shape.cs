/*
 * Holds an editable vector path as six parallel per-point lists (type, position, in and out
 * tangents, stroke colour, stroke width), plus shape-wide fill and stroke settings. Every point
 * mutator checks the index, edits the matching list entries and raises the hasChanged flag. A
 * consumer reads that flag and clears it with ResetHasChanged once it has rebuilt from the data.
 * UpdateTangents derives handle offsets for smooth points from the positions of their neighbours.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VectorShapes {
	/// <summary>
	/// The six per-point lists must stay the same length and share indices. AddPoint and
	/// RemovePoint change their length, Clear does so only through RemovePoint, and both touch all
	/// six lists.
	/// </summary>
	[System.Serializable]
	public class Shape {
		[SerializeField]
		public List<ShapePointType> pointTypes = new List<ShapePointType>(); // corner or smooth
		[SerializeField]
		public List<Vector3> pointPositions = new List<Vector3>();
		[SerializeField]
		public List<Vector3> pointInTangents = new List<Vector3>();
		[SerializeField]
		public List<Vector3> pointOutTangents = new List<Vector3>();

		[SerializeField]
		public List<Color> pointStrokeColors = new List<Color>();
		[SerializeField]
		public List<float> pointStrokeWidths = new List<float>();

		public bool drawFill = true;
		public Color fillColor = Color.white;
		public float miterLimit = 1f;
		public float textureTiling = 1f;

		public StrokeCapType capType = StrokeCapType.Fill;
		public StrokeLineType lineType = StrokeLineType.ScreenSpace;

		public bool textureStartAtEnd = false;
		public int bezierSubdivisions = 30;

		public bool drawStroke = true;
		/// <summary>
		/// Defaults handed to new points by the AddPoint overloads that take no colour or width.
		/// </summary>
		Color _strokeColor = Color.white;
		float _strokeWidth = 2;

		public bool isClosed = false;

		public Shape() {
			hasChanged = true;
		}

		/// <summary>
		/// Set by the constructor and by every setter and point mutator here; writing directly to
		/// the public fields or lists does not set it.
		/// </summary>
		public bool hasChanged { get; private set; }

		public Color strokeColor {
			private get { return _strokeColor; }
			// Assigning overwrites the colour of every existing point as well as the default used
			// for later points.
			set {
				_strokeColor = value;
				for(int i = 0; i < pointStrokeColors.Count; i++) {
					pointStrokeColors[i] = _strokeColor;
				}

				SetChanged();
			}
		}

		public float strokeWidth {
			private get { return _strokeWidth; }
			// Like strokeColor, this replaces the width of every existing point, not just the
			// default.
			set {
				_strokeWidth = value;
				for(int i = 0; i < pointStrokeWidths.Count; i++) {
					pointStrokeWidths[i] = _strokeWidth;
				}

				SetChanged();
			}
		}

		public void SetChanged() {
			hasChanged = true;
		}

		public void ResetHasChanged() {
			hasChanged = false;
		}

		public void AddPoint(Vector3 position) {
			AddPoint(position, strokeWidth);
		}

		public void AddPoint(Vector3 position, float strokeWidth) {
			AddPoint(position, strokeColor, strokeWidth);
		}

		/// <summary>
		/// A new point inherits the last point's type (Corner when the shape is empty) and gets
		/// zero tangents.
		/// </summary>
		public void AddPoint(Vector3 position, Color strokeColor, float strokeWidth) {
			var previousTranslation = ShapePointType.Corner;
			if(GetPointCount() > 0) {
				previousTranslation = pointTypes[pointTypes.Count - 1];
			}

			AddPoint(previousTranslation, position, Vector3.zero, Vector3.zero, strokeColor, strokeWidth);
		}

		/// <summary>
		/// Uses the same type inheritance as above, but takes the tangents from the caller.
		/// </summary>
		public void AddPoint(Vector3 position, Vector3 inTangent, Vector3 outTangent) {
			var previousTranslation = ShapePointType.Corner;
			if(GetPointCount() > 0) {
				previousTranslation = pointTypes[pointTypes.Count - 1];
			}

			AddPoint(previousTranslation, position, inTangent, outTangent);
		}

		public void AddPoint(ShapePointType type, Vector3 position, Vector3 inTangent, Vector3 outTangent) {
			AddPoint(type, position, inTangent, outTangent, strokeColor, strokeWidth);
		}

		public void AddPoint(ShapePointType type, Vector3 position, Vector3 inTangent, Vector3 outTangent, Color strokeColor, float strokeWidth) {
			pointTypes.Add(type);
			pointPositions.Add(position);
			pointInTangents.Add(inTangent);
			pointOutTangents.Add(outTangent);
			pointStrokeColors.Add(strokeColor);
			pointStrokeWidths.Add(strokeWidth);
			SetChanged();
		}

		public void RemovePoint(int pointId) {
			// Throws before any list is touched, so a bad index leaves all six lists unchanged.
			CheckIfPointInRange(pointId);
			pointTypes.RemoveAt(pointId);
			pointPositions.RemoveAt(pointId);
			pointInTangents.RemoveAt(pointId);
			pointOutTangents.RemoveAt(pointId);
			pointStrokeColors.RemoveAt(pointId);
			pointStrokeWidths.RemoveAt(pointId);
			SetChanged();
		}

		public Vector3 GetInTangent(int pointId) {
			CheckIfPointInRange(pointId);
			return pointInTangents[pointId];
		}

		public void SetInTangent(int pointId, Vector3 pos) {
			CheckIfPointInRange(pointId);
			pointInTangents[pointId] = pos;
			SetChanged();
		}

		public Vector3 GetOutTangent(int pointId) {
			CheckIfPointInRange(pointId);
			return pointOutTangents[pointId];
		}

		public void SetOutTangent(int pointId, Vector3 pos) {
			CheckIfPointInRange(pointId);
			pointOutTangents[pointId] = pos;
			SetChanged();
		}

		public float GetStrokeWidth(int pointId) {
			CheckIfPointInRange(pointId);
			return pointStrokeWidths[pointId];
		}

		public void SetStrokeWidth(int pointId, float pos) {
			CheckIfPointInRange(pointId);
			pointStrokeWidths[pointId] = pos;
			SetChanged();
		}

		public Color GetStrokeColor(int pointId) {
			CheckIfPointInRange(pointId);
			return pointStrokeColors[pointId];
		}

		public void SetStrokeColor(int pointId, Color pos) {
			CheckIfPointInRange(pointId);
			pointStrokeColors[pointId] = pos;
			SetChanged();
		}



		public Vector3 GetPosition(int pointId) {
			CheckIfPointInRange(pointId);
			return pointPositions[pointId];
		}

		public void SetPosition(int pointId, Vector3 pos) {
			CheckIfPointInRange(pointId);
			pointPositions[pointId] = pos;
			SetChanged();
		}

		public ShapePointType GetPointType(int pointId) {
			CheckIfPointInRange(pointId);
			return pointTypes[pointId];
		}

		public void SetPointType(int pointId, ShapePointType type) {
			CheckIfPointInRange(pointId);
			pointTypes[pointId] = type;
			SetChanged();
		}

		public int GetPointCount() {
			return pointPositions.Count;
		}

		public void Clear() {
			// Removing from the end avoids shifting elements; the final SetChanged flags even a
			// shape that was already empty.
			while(pointPositions.Count > 0)
				RemovePoint(pointPositions.Count - 1);
			SetChanged();
		}

		void CheckIfPointInRange(int pointId) {
			// Valid ids run from 0 to count - 1, so on an empty shape every id throws.
			if(pointId < 0 || pointId > GetPointCount() - 1)
				throw new UnityException(string.Format("Point id out of range, pointId={0} pointCount={1}", pointId, GetPointCount()));
		}

		/// <summary>
		/// Unweighted average of the point positions; tangents play no part.
		/// </summary>
		public Vector3 GetCenterPoint() {
			var center = Vector3.zero;

			for(var i = 0; i < pointPositions.Count; i++) {
				center += pointPositions[i];
			}

			center /= pointPositions.Count;
			return center;
		}

		/// <summary>
		/// Tangents are offsets from their own point, not absolute positions.
		/// </summary>
		public void UpdateTangents() {
			for(var i = 0; i < pointPositions.Count; i++) {
				if(pointTypes[i] == ShapePointType.Smooth) {
					// For an interior smooth point, the handles lie along the chord from the next
					// point to the previous one, and each handle is a third of the distance to its
					// neighbour. Example: previous (0,0,0), point (1,0,0) and next (3,0,0) give
					// direction (-1,0,0), an in tangent of (-0.33,0,0) and an out tangent of
					// (0.66,0,0).
					if(i > 0 && i < pointPositions.Count - 1) {
						var tangent = (pointPositions[i - 1] - pointPositions[i + 1]).normalized;
						pointInTangents[i] = tangent * Vector3.Distance(pointPositions[i - 1], pointPositions[i]) * 0.33f;
						pointOutTangents[i] = -tangent * Vector3.Distance(pointPositions[i + 1], pointPositions[i]) * 0.33f;
					}
				}
			}
			// End points are handled after the loop so they read the neighbours' freshly updated
			// handles. A single point is skipped because both branches index a neighbour.
			if(pointPositions.Count > 1) {
				if(pointTypes[pointInTangents.Count - 1] == ShapePointType.Smooth) {
					// The last point's in tangent is a third of the vector from it to the previous
					// point's out-handle position, and its out tangent is cleared.
					pointInTangents[pointInTangents.Count - 1] = (pointPositions[pointInTangents.Count - 1 - 1] + pointOutTangents[pointInTangents.Count - 1 - 1] - pointPositions[pointInTangents.Count - 1]) * 0.33f;
					pointOutTangents[pointInTangents.Count - 1] = Vector3.zero;
				}
				if(pointTypes[0] == ShapePointType.Smooth) {
					// The first point's out tangent is a third of the vector from it to point 1's
					// in-handle position, and its in tangent is cleared.
					pointOutTangents[0] = (pointPositions[1] + pointInTangents[1] - pointPositions[0]) * 0.33f;
					pointInTangents[0] = Vector3.zero;
				}
			}
		}

	}
}
