/*
 * Static math helpers: a clamped random sample near a normal curve, angles and points on the XZ
 * plane around a source position, enemy health from per-level tables, and grid meshes with
 * rotatable UVs. DirectionFromTarget and DirectionByOffset supply the angles for PointOnArc and
 * OffsetByAngle. MakeMesh and SetMeshUVs lay out UVs in the same row order, so SetMeshUVs can
 * re-texture a mesh that MakeMesh built.
 */
using UnityEngine;
using System;
public static class ArMath
{
	#region constants
	public const float EULER = (float)Math.E;
	public const float SCRAP_VALUE_OFFSET = 2f;
    /// <summary>
    /// A full turn in radians; used as the upper bound when angles are wrapped into 0 to TAO.
    /// </summary>
    public const float TAO = Mathf.PI * 2;
	public const int MAX_LEVEL = 15;
    #endregion

    #region fields
    /// <summary>
    /// Written only by SetBackXDir, which reads Camera.main.
    /// </summary>
    public static float backXDir;
	
	//this class serves as a way to store these arrays as static and readonly because we don't know
	//how to do class level constant arrays
	public static readonly float[] powerValues = new float[] {70, 85, 95, 110, 120, 185, 190, 200, 210, 220, 330, 350, 370, 415, 425};
	/// <summary>
	/// Six entries each, indexed by the int value of ArEnemyHealth in CalcEnemyHealth, so that
	/// value must lie in 0 to 5.
	/// </summary>
	public static readonly float[] firstLevelHits = new float[] {4, 6, 8, 10, 12, 15};
	public static readonly float[] lastLevelHits = new float[] {8, 11, 13, 17, 20, 25};
    #endregion

    #region Methods
    /// <summary>
    /// Box-Muller style sample, sqrt(-2 ln u1) * cos(2π u2), clamped to ±SCRAP_VALUE_OFFSET and
    /// halved, so results lie in -1 to 1; a raw 1.6 returns 0.8 and a raw 3 clamps to 2 and returns
    /// 1.
    /// </summary>
    public static float NormalDistribution() {
        float d = Mathf.Sqrt(-2 * Mathf.Log(UnityEngine.Random.value, 2.71828f)) * Mathf.Cos(TAO * UnityEngine.Random.value);
        d = Mathf.Min(SCRAP_VALUE_OFFSET, d);
        d = Mathf.Max(-SCRAP_VALUE_OFFSET, d);
        return d / 2;
    }

    public static float Deviation(float maxScale) {
        return maxScale * NormalDistribution();
    }
	
	/// <summary>
	/// Pairs each even value n with n + 1 and back, so 2 maps to 3 and 3 maps to 2.
	/// </summary>
	public static ArDirection opp(ArDirection dir) {
		if ( ((int)dir) % 2 == 0 ) {
			return dir + 1;
		} else {
			return dir - 1;
		}		
	}
	
	// returns the position on target's local X axis "dist" from posFrom
    public static Vector3 OffsetByAngle (Vector3 posFrom, Vector3 posTo, float offset, float dist) {
        Vector3 target;
        target = new Vector3();
        float newDir = DirectionByOffset(posFrom, posTo, offset);
        target.x = Mathf.Cos(newDir) * dist + posFrom.x;
        target.z = Mathf.Sin(newDir) * dist + posFrom.z;
        target.y = posFrom.y;
        return target;
    }

    public static Vector3 PointOnArc(Vector3 posFrom, Vector3 posTo, float arc, float dist) {
        Vector3 target;
        target = new Vector3();
        float newDir = DirectionFromTarget(posFrom, posTo, arc);
        target.x = Mathf.Cos(newDir) * dist + posFrom.x;
        target.z = Mathf.Sin(newDir) * dist + posFrom.z;
        target.y = posFrom.y;
        return target;
    }

    /// <summary>
    /// Angle in radians from posFrom toward posTo on the XZ plane, shifted at random within ±arc/2,
    /// then wrapped once into 0 to TAO; with arc 0 and the target straight down -Z, Atan2 gives
    /// -π/2, which becomes 3π/2.
    /// </summary>
    public static float DirectionFromTarget(Vector3 posFrom, Vector3 posTo, float arc) {
        float newDir = Mathf.Atan2(posTo.z - posFrom.z, posTo.x - posFrom.x);
        newDir += arc * (UnityEngine.Random.value - .5f);
        if (newDir > ArMath.TAO) {
            newDir -= ArMath.TAO;
        }
        else if (newDir < 0) {
            newDir += ArMath.TAO;
        }
        return newDir;
    }

    public static float DirectionByOffset(Vector3 posFrom, Vector3 posTo, float offset) {
        float newDir = Mathf.Atan2(posTo.z - posFrom.z, posTo.x - posFrom.x);
        newDir += offset;
        if (newDir > ArMath.TAO) {
            newDir -= ArMath.TAO;
        }
        else if (newDir < 0) {
            newDir += ArMath.TAO;
        }
        return newDir;
    }
	
	/// <summary>
	/// With an orthographic size of 10, sides is 13 and backXDir is 1 - 5/13, about 0.615.
	/// </summary>
	public static void SetBackXDir() {
		float sides = Camera.main.orthographicSize * 1.3f;	
		backXDir = 1.0f - 5.0f/sides;
	}
	
	// calculates an enemy health based on the floor level and type of enemy
	public static float CalcEnemyHealth(int level, ArEnemyHealth health) {
		// calculate x (a number between 0.0 and 1.0) representing where on the "power curve" this floor is
		int floorIndex = level - 1;
		// x is 0 on level 1 and 1 on level 15, so hits runs from firstLevelHits to lastLevelHits;
		// for health index 0, level 1 gives 4 * 70 = 280 and level 15 gives 8 * 425 = 3400. Levels
		// outside 1 to 15 make the array read throw.
		float x = (powerValues[floorIndex] - powerValues[0]) / (powerValues[14] - powerValues[0]);
		float hits = x * (lastLevelHits[(int)health] - firstLevelHits[(int)health]) + firstLevelHits[(int)health];
		
		// calculate health aka. "damage busting"
		return hits * powerValues[floorIndex];
	}
	
	/// <summary>
	/// Builds into a new Mesh; the other overload refills a given one.
	/// </summary>
	public static Mesh MakeMesh(Vector3 botLeft, Vector3 botRight, Vector3 topLeft, Vector3 topRight, int widthSegs, int lengthSegs, int rotation) {
        Mesh mesh = new Mesh();
		return MakeMesh(botLeft, botRight, topLeft, topRight, widthSegs, lengthSegs, rotation, mesh);
	}
	
	/// <summary>
	/// Lays out (widthSegs + 1) * (lengthSegs + 1) vertices row by row from the bottom edge to the
	/// top, each row interpolated between the left and right edges, then two triangles per cell.
	/// rotation 1 to 3 turns the UVs in quarter steps, and any other value uses case 0. With 1 by 1
	/// segments the indices are 0,2,1 and 2,3,1.
	/// </summary>
	public static Mesh MakeMesh(Vector3 botLeft, Vector3 botRight, Vector3 topLeft, Vector3 topRight, int widthSegs, int lengthSegs, int rotation, Mesh mesh) {
        int widthVertCnt = widthSegs + 1;
        int lengthVertCnt = lengthSegs + 1;
        int traingleVertCnt = widthSegs * lengthSegs * 6;

        int vertexCnt = widthVertCnt * lengthVertCnt;

        Vector3[] verts = new Vector3[vertexCnt];
        Vector2[] uvs = new Vector2[vertexCnt];
        int[] triangles = new int[traingleVertCnt];

        float sUnit = 1f / widthSegs;
        float tUnit = 1f / lengthSegs;
        int i = 0;

        for (float yi = 0; yi < lengthVertCnt; yi++) {
            Vector3 leftPoint = botLeft + ((topLeft - botLeft) * (yi / (lengthVertCnt - 1)));
            Vector3 rightPoint = botRight + ((topRight - botRight) * (yi / (lengthVertCnt - 1)));
            for (float xi = 0; xi < widthVertCnt; xi++) {
                verts[i] = leftPoint + ((rightPoint - leftPoint) * (xi / (widthVertCnt - 1)));
                switch (rotation) {
                    default:
				    case 0: uvs[i] = new Vector2(xi * sUnit, yi * tUnit); break;
                    case 1: uvs[i] = new Vector2(yi * tUnit, (widthSegs - xi) * sUnit); break;
                    case 2: uvs[i] = new Vector2((widthSegs - xi) * sUnit, (lengthSegs - yi) * tUnit); break;
                    case 3: uvs[i] = new Vector2((lengthSegs - yi) * tUnit, xi * sUnit); break;
                }
                i++;
            }
        }

        i = 0;

        for (int yi = 0; yi < lengthSegs; yi++) {
            for (int xi = 0; xi < widthSegs; xi++) {
                triangles[i++] = (yi * widthVertCnt) + xi;
                triangles[i++] = ((yi + 1) * widthVertCnt) + xi;
                triangles[i++] = (yi * widthVertCnt) + xi + 1;

                triangles[i++] = ((yi + 1) * widthVertCnt) + xi;
                triangles[i++] = ((yi + 1) * widthVertCnt) + xi + 1;
                triangles[i++] = (yi * widthVertCnt) + xi + 1;
            }
        }

        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
		
		return mesh;
	}
	
	/// <summary>
	/// Rewrites only the UVs, so widthSegs and lengthSegs must match the values the mesh was built
	/// with.
	/// </summary>
	public static void SetMeshUVs(Mesh mesh, int widthSegs, int lengthSegs, int rotation) {
		Vector2[] uvs = new Vector2[(widthSegs+1) * (lengthSegs+1)];
		
        float sUnit = 1f / widthSegs;
        float tUnit = 1f / lengthSegs;
        int i = 0;
		
        // Row by row like MakeMesh's vertices, so index i = yi*(widthSegs+1)+xi; the array length
        // must equal the mesh's vertex count.
        for (int yi = 0; yi <= lengthSegs; yi++) {
            for (int xi = 0; xi <= widthSegs; xi++) {
                switch (rotation) {
                    default:
				    case 0: uvs[i] = new Vector2(xi * sUnit, yi * tUnit); break;
                    case 1: uvs[i] = new Vector2(yi * tUnit, (widthSegs - xi) * sUnit); break;
                    case 2: uvs[i] = new Vector2((widthSegs - xi) * sUnit, (lengthSegs - yi) * tUnit); break;
                    case 3: uvs[i] = new Vector2((lengthSegs - yi) * tUnit, xi * sUnit); break;
                }
                i++;	
			}
		}
		mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
	}
    #endregion

    #region Loot Methods

    /// <summary>
    /// For a health whose int value is 1, valueMux starts at 3; with variance 0.2 and a sample of
    /// 0.5 it becomes 3.3, and with mux 10 the cast truncates 33.0 to 33. CUSTOM always returns 10.
    /// </summary>
    public static int scrapValue(ArEnemyHealth health, float mux, float variance) {
		if (health != ArEnemyHealth.CUSTOM) {
			float valueMux = (int)health + SCRAP_VALUE_OFFSET;
			valueMux += (valueMux * (variance * NormalDistribution()));
			valueMux *= mux;
			return (int)valueMux;
		}
		return 10;
    }
	#endregion
}
