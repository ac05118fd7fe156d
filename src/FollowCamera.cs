/*
 * Keeps a world-space Canvas on this object at the target's position plus an offset. It updates in
 * LateUpdate, so it uses the target's position after this frame's movement. If the Canvas is
 * missing or not in world space, an error is logged every frame and nothing moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowCamera : MonoBehaviour
{
    public Transform targetObject;
    public Vector3 objectOffset = new Vector3(0f, 0f, 0f);

    private Canvas canvas;
    private RectTransform canvasRect;

    // Start is called before the first frame update
    void Start()
    {
        canvas = GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (canvas == null || canvas.renderMode != RenderMode.WorldSpace)
        {
            Debug.LogError("Asegúrate de que el Canvas esté configurado correctamente.");
            return;
        }

        if (targetObject != null)
        {
            Vector3 newPosition = targetObject.position;

            newPosition += objectOffset;

            canvasRect.position = newPosition;
        }
    }
}
