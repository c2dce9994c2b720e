/*
 * Fits this object's BoxCollider around a vertical UIGrid on the same object, optionally once at
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class GridColliderResizer : MonoBehaviour {

    public bool resizeOnStart;

    public void Resize() {
        var grid = GetComponent<UIGrid>();
        if (!grid) {
            Debug.LogError("Grid not found.", this);
            return;
        }

        if (grid.arrangement == UIGrid.Arrangement.Vertical) {
            float maxWidth = 0f;
            var boxColliders = grid.GetComponentsInChildren<BoxCollider>();
            foreach (var boxCollider in boxColliders) {
                // Child widths are converted into the grid's scale: a collider 100 wide with lossy
                // x 0.5 under a grid at 0.25 counts as 200.
                var rate = boxCollider.transform.lossyScale.x / grid.transform.lossyScale.x;
                maxWidth = Mathf.Max(maxWidth, boxCollider.size.x * rate);
            }

            var box = GetComponent<BoxCollider>();
            // Height is cellHeight times the number of direct children. The center is offset by
            // half the size, so the box extends right and down from the pivot.
            box.size = new Vector3(maxWidth, grid.cellHeight * grid.transform.childCount, 1f);
            box.center = new Vector3(box.size.x * 0.5f, -box.size.y * 0.5f, box.center.z);
        }

        if (grid.arrangement == UIGrid.Arrangement.Horizontal) {
            Debug.LogError("Horizontal grid is not supported.", this);
        }
    }

    void Reset() {
        // Reset runs when the component is added in the editor, so new instances resize at Start
        // by default.
        resizeOnStart = true;
    }

    void Start() {
        if (resizeOnStart) {
            Resize();
        }
    }
}
