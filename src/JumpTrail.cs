/*
 * Builds a ribbon mesh that follows a moving transform, adding a cross-section whenever the path
 * bends and stretching the newest section otherwise, with an optional thin wall alongside and an
 * optional flat variant for a top-down view. The caller drives it: reset clears the sections and
 * seeds one, update is called as the tracked transform moves, and fadeOut starts a one-second
 * collapse after which the object destroys itself. update keeps its vertex, uv and triangle arrays
 * between calls and rewrites only the tail unless addSection has just reallocated them. reset and
 * fadeOut pass down the subTrail chain.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One cross-section of the trail: the ribbon's base point and its direction vectors, with time
/// holding Time.time at creation; shouldRightTurn is written only in top-view mode and picks which
/// way inner sections are skewed.
/// </summary>
class JumpTrailSection
{
    public Vector3 position;
    public Vector3 upDir;
    public Vector3 supportDir;
    public Vector3 forwardDir;
    public bool shouldRightTurn;
    public float time;
}

public class JumpTrail : MonoBehaviour
{
    /// <summary>
    /// Ribbon extent along upDir; in top-view mode the ribbon spans this much to each side, and it
    /// also sets how far inner sections are skewed along forwardDir.
    /// </summary>
    public float height = 0.65f;
    public float time = 2.0f;
    
    public float heightOffset;

    public bool supportWall;
    public float supportWallWidth = 0.05f;
    /// <summary>
    /// The second section is added only once the point is farther than this from the first; closer
    /// points are ignored until then.
    /// </summary>
    public float minDistance = 0.1f;

    public bool alwaysUp = false;

    public bool forTopView = false;

    public JumpTrail subTrail;
    
    public Mesh referenceMesh;

    Player ownerPlayer;
    public Player OwnerPlayer {
        get {
            return this.ownerPlayer;
        }
        set {
            this.ownerPlayer = value;
        }
    }

    Color color = Color.clear;
    public Color Color {
        get {
            return this.color;
        }
        set {
            this.color = value;
        }
    }

    /// <summary>
    /// Ordered JumpTrailSection list; vertex pair n of the mesh belongs to section n.
    /// </summary>
    ArrayList sections = new ArrayList();

    Vector3[] vertices;
    Vector2[] uv;
    int[] triangles;

    /// <summary>
    /// Set by addSection so the next rebuild rewrites every vertex and triangle instead of only the
    /// tail.
    /// </summary>
    bool isVertDirty;
    
    /// <summary>
    /// Below zero the trail is idle; fadeOut sets it to 0 and Update then counts seconds up from
    /// there.
    /// </summary>
    float counter;

    int playerIndex;
    public int PlayerIndex {
        get {
            return this.playerIndex;
        }
        set {
            this.playerIndex = value;
            if (this.subTrail != null) {
                // Writes the field, not the property, so only the immediate sub-trail receives the
                // index.
                this.subTrail.playerIndex = value;
            }
        }
    }

    void Awake()
    {
        counter = -1.0f;
    }

    void Start()
    {
        counter = -1.0f;
    }

    void Update()
    {
        if (counter < 0.0f) {
            return;
        }

        counter += Time.deltaTime;
        float t = counter;
        if (0.0f < t) {
            Vector3 scale = transform.localScale;
            // Height shrinks as cos(t·π/2): 1 at t = 0, about 0.71 at t = 0.5, 0 at t = 1, and the
            // object is destroyed on the first frame after t passes 1.
            scale.y = Mathf.Cos(t * Mathf.PI / 2.0f);
            transform.localScale = scale;

            if (1.0f < t) {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

    }

    public void fadeOut()
    {
        counter = 0.0f;
        if (this.subTrail != null) {
            this.subTrail.fadeOut();
        }
    }

    public void reset(Transform trans)
    {
        // Clearing and then updating seeds a single section at the current position; with only one
        // section, update returns before touching the mesh.
        sections.Clear();

        update(trans);

        if (this.subTrail != null) {
            this.subTrail.reset(trans);
        }
    }

    public void update(Transform trans)
    {
        Vector3 position = trans.position;

        position.y += heightOffset;

        float t = Time.time;

        bool sectionAdded = false;
        // The first two sections are collected without any bend test; when there are none yet, the
        // point is always added.
        if (sections.Count < 2) {
            bool tooClose = false;
            if (sections.Count != 0) {
                Vector3 dif = ((JumpTrailSection)sections[0]).position - position;
                tooClose = dif.sqrMagnitude <= minDistance * minDistance;
            }
            
            if (!tooClose) {
                JumpTrailSection section = new JumpTrailSection();
                section.position = position;
                // alwaysUp keeps the ribbon vertical in world space; otherwise it uses this
                // object's own up axis, and top-view mode overrides both with the tracked
                // transform's right.
                if (this.alwaysUp) {
                    section.upDir = Vector3.up;
                }
                else {
                    section.upDir = transform.TransformDirection(Vector3.up);
                }

                if (this.forTopView) {
                    section.upDir = trans.right;
                    section.forwardDir = trans.forward;
                }

                if (this.supportWall) {
                    section.supportDir = trans.right;
                    section.forwardDir = trans.forward;
                }
                section.time = t;
                addSection(section);
                sectionAdded = true;
            }
        }

        if (sections.Count < 2) {
            return;
        }

        // With exactly two sections, both share one rotation from the first point to the second,
        // recomputed on every call because the second point keeps moving.
        if (sections.Count == 2) {
            JumpTrailSection section = (JumpTrailSection)sections[0];
            JumpTrailSection nextSection = (JumpTrailSection)sections[1];
            Quaternion rotate = Quaternion.LookRotation(nextSection.position - section.position);

            section.forwardDir = rotate * Vector3.forward;
            nextSection.forwardDir = rotate * Vector3.forward;
            section.supportDir = rotate * Vector3.right;
            nextSection.supportDir = rotate * Vector3.right;

            if (this.forTopView) {
                section.upDir = rotate * Vector3.right;
                nextSection.upDir = rotate * Vector3.right;
            }
        }

        JumpTrailSection lastSection = (JumpTrailSection)sections[sections.Count - 1];

        // A section added on this call already sits at the position, so the bend test runs only on
        // later calls; an unmoved position returns without rebuilding the mesh.
        if (!sectionAdded) {            
            if (lastSection.position == position) {
                return;
            }
            
            JumpTrailSection prevSection = sections[sections.Count - 2] as JumpTrailSection;
            Vector3 prevDir = lastSection.position - prevSection.position;
            Vector3 dir = position - lastSection.position;
            Quaternion prevRotate = Quaternion.LookRotation(prevDir);
            Quaternion rotate = Quaternion.LookRotation(dir);

            // Quaternion.Angle gives degrees, so comparing squares is the same as comparing the
            // turn itself: a turn above 1.2° (2.3° when App.IsLegacy) starts a new section, and a
            // smaller one just slides the last section forward.
            float angleDistance = Quaternion.Angle(rotate, prevRotate);
            float angleMinDistance = App.IsLegacy ? 2.3f : 1.2f;
            
            if (angleMinDistance * angleMinDistance < angleDistance * angleDistance) {
                JumpTrailSection section = new JumpTrailSection();
                section.position = position;
                if (this.alwaysUp) {
                    section.upDir = Vector3.up;
                }
                else {
                    section.upDir = transform.TransformDirection(Vector3.up);
                }

                if (this.forTopView) {
                    section.upDir = trans.right;
                    section.forwardDir = trans.forward;

                    // This is the new direction in the previous segment's frame; a positive x
                    // means the path bends to the right of that segment.
                    Vector3 rotationDir = Quaternion.Inverse(prevRotate) * dir;
                    lastSection.shouldRightTurn = 0 < rotationDir.x;
                }

                if (this.supportWall) {
                    section.supportDir = trans.right;
                    section.forwardDir = trans.forward;
                }
                section.time = t;
                addSection(section);
            }
            else {
                lastSection.position = position;
            }
        }

        // The mesh is cleared and refilled in full on every call, but the arrays handed to it keep
        // earlier sections' values, which is what makes the partial rewrite below valid.
        MeshFilter meshfilter = (MeshFilter)GetComponent(typeof(MeshFilter));
        Mesh mesh = meshfilter.mesh;
        mesh.Clear();

        JumpTrailSection section0 = (JumpTrailSection)sections[0];

        Matrix4x4 toLocal = transform.worldToLocalMatrix;

        // After addSection the arrays are new and empty, so every section and quad is rewritten.
        // Otherwise only the last section moved, and only it and the last quad are rebuilt; with
        // two sections the first one's directions follow it too, so both are rewritten.
        if (this.isVertDirty) {
            section0 = (JumpTrailSection)sections[sections.Count - 2];
        }

        Vector3 posWall;

        // Vertex layout: section n's ribbon base and top sit at 2n and 2n+1, and with supportWall
        // its wall pair sits at the same slots offset by 2 × section count; for example, 3
        // sections give 12 vertices, ribbon 0–5 and wall 6–11.
        for (int n = (isVertDirty || sections.Count == 2 ? 0 : sections.Count - 1); n < sections.Count; n++) {
            section0 = sections[n] as JumpTrailSection;

            Vector3 up = section0.upDir;
            if (! this.forTopView) {
                vertices[n * 2] = toLocal.MultiplyPoint(section0.position);
                vertices[n * 2 + 1] = toLocal.MultiplyPoint(section0.position + up * this.height);

                if (supportWall) {
                    // Inner sections get their wall pair skewed along forwardDir by ±height, with
                    // the direction set by shouldRightTurn; the two end sections get a straight
                    // pair ±supportWallWidth across, lifted to the ribbon top's local y.
                    if ((n != sections.Count - 1) && (n != 0)) {
                        if (section0.shouldRightTurn) {
                            vertices[sections.Count * 2 + n * 2 + 0] = toLocal.MultiplyPoint(section0.position - section0.supportDir * supportWallWidth + section0.forwardDir * this.height);
                            vertices[sections.Count * 2 + n * 2 + 1] = toLocal.MultiplyPoint(section0.position + section0.supportDir * supportWallWidth + section0.forwardDir * this.height * -1.0f);
                        }
                        else {
                            vertices[sections.Count * 2 + n * 2 + 0] = toLocal.MultiplyPoint(section0.position - section0.supportDir * supportWallWidth + section0.forwardDir * this.height * -1.0f);
                            vertices[sections.Count * 2 + n * 2 + 1] = toLocal.MultiplyPoint(section0.position + section0.supportDir * supportWallWidth + section0.forwardDir * this.height);
                        }
                    }
                    else {
                        posWall = toLocal.MultiplyPoint(section0.position - section0.supportDir * supportWallWidth);
                        posWall.y = vertices[n * 2 + 1].y;
                        vertices[sections.Count * 2 + n * 2 + 0] = posWall;

                        posWall = toLocal.MultiplyPoint(section0.position + section0.supportDir * supportWallWidth);
                        posWall.y = vertices[n * 2 + 1].y;
                        vertices[sections.Count * 2 + n * 2 + 1] = posWall;
                    }
                }
            }
            else  {
                // Top-view sections span ±height along upDir; inner ones are also sheared along
                // forwardDir in the direction shouldRightTurn picks, while both ends stay square.
                if ((n != sections.Count - 1) && (n != 0)) {
                    if (section0.shouldRightTurn) {
                        vertices[n * 2] = toLocal.MultiplyPoint(section0.position - up * height + section0.forwardDir * this.height);
                        vertices[n * 2 + 1] = toLocal.MultiplyPoint(section0.position + up * height + section0.forwardDir * this.height * -1.0f);
                    }
                    else {
                        vertices[n * 2] = toLocal.MultiplyPoint(section0.position - up * height + section0.forwardDir * this.height * -1.0f);
                        vertices[n * 2 + 1] = toLocal.MultiplyPoint(section0.position + up * height + section0.forwardDir * this.height);
                    }
                }
                else {
                    vertices[n * 2 + 0] = toLocal.MultiplyPoint(section0.position - up * height);
                    vertices[n * 2 + 1] = toLocal.MultiplyPoint(section0.position + up * height);
                }
            }
                       
            if (!forTopView) {
                // referenceMesh needs at least three uv entries; the ribbon copies two of its
                // corners so its texture matches that mesh.
                uv[n * 2] = referenceMesh.uv[2];
                uv[n * 2 + 1] = referenceMesh.uv[0];

                if (this.supportWall) {
                    // Both wall vertices sample one texel whose v steps by 4/512 per playerIndex;
                    // for index 0, v = 1 − 280/512 = 0.453125.
                    uv[sections.Count * 2 + n * 2] = new Vector2(0.985f, 1.0f - (306.0f - 28.0f + 4.0f * (playerIndex + 0.5f)) / 512.0f);
                    uv[sections.Count * 2 + n * 2 + 1] = new Vector2(0.985f, 1.0f - (306.0f - 28.0f + 4.0f * (playerIndex + 0.5f)) / 512.0f);
                }
            }
            else  {
                uv[n * 2] = referenceMesh.uv[0];
                uv[n * 2 + 1] = referenceMesh.uv[1];
                
                if (this.supportWall) {
                    uv[sections.Count * 2 + n * 2] = new Vector2(0.985f, 1.0f - (306.0f - 28.0f + 4.0f * (playerIndex + 0.5f)) / 512.0f);
                    uv[sections.Count * 2 + n * 2 + 1] = new Vector2(0.985f, 1.0f - (306.0f - 28.0f + 4.0f * (playerIndex + 0.5f)) / 512.0f);
                }
            }
        }

        int arrayCount = sections.Count * 2;

        // Quad n joins sections n and n+1 as triangles (2n, 2n+1, 2n+2) and (2n+2, 2n+1, 2n+3),
        // with a wall adding the same pair offset by arrayCount; for example, 3 sections with a
        // wall give 24 indices in two quads, and a call after the arrays were reallocated rewrites
        // both, while a later call rewrites only quad 1.
        for (int n = isVertDirty ? 0 : triangles.Length / (supportWall ? 12 : 6) - 1; n < triangles.Length / (this.supportWall ? 12 : 6); n++) {
            if (supportWall) {
                triangles[n * 12 + 0] = n * 2 + 0;
                triangles[n * 12 + 1] = n * 2 + 1;
                triangles[n * 12 + 2] = n * 2 + 2;
                triangles[n * 12 + 3] = n * 2 + 2;
                triangles[n * 12 + 4] = n * 2 + 1;
                triangles[n * 12 + 5] = n * 2 + 3;
                triangles[n * 12 + 6] = n * 2 + 0 + arrayCount;
                triangles[n * 12 + 7] = n * 2 + 1 + arrayCount;
                triangles[n * 12 + 8] = n * 2 + 2 + arrayCount;
                triangles[n * 12 + 9] = n * 2 + 2 + arrayCount;
                triangles[n * 12 + 10] = n * 2 + 1 + arrayCount;
                triangles[n * 12 + 11] = n * 2 + 3 + arrayCount;
            }
            else {
                triangles[n * 6 + 0] = n * 2 + 0;
                triangles[n * 6 + 1] = n * 2 + 1;
                triangles[n * 6 + 2] = n * 2 + 2;
                triangles[n * 6 + 3] = n * 2 + 2;
                triangles[n * 6 + 4] = n * 2 + 1;
                triangles[n * 6 + 5] = n * 2 + 3;
            }
        }

        // Vertices go in before triangles, since Unity checks triangle indices against the current
        // vertex count.
        mesh.vertices = vertices;

        mesh.uv = uv;

        mesh.triangles = triangles;

        isVertDirty = false;
    }

    void addSection(JumpTrailSection section)
    {
        sections.Add(section);

        // Each new section grows the arrays: 4 vertices per section with a wall and 2 without, and
        // triangles hold (sections − 1) quads of 12 or 6 indices.
        vertices = new Vector3[sections.Count * (supportWall ? 4 : 2)];
        uv = new Vector2[sections.Count * (supportWall ? 4 : 2)];
        triangles = new int[(sections.Count - 1) * (supportWall ? 4 : 2) * 3];

        isVertDirty = true;
    }
}
