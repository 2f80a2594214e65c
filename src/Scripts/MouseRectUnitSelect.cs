/*
 * Lets the player drag with the left mouse button to select their own ships. Update keeps two
 * copies of the drag: world-space corners that build the static SelectionBox, and screen-space
 * corners that OnGUI draws as an outline. While the drag lasts, each frame calls
 * AddUnitsAccordingToSelection. That method adds ships inside the box to the shared selection list
 * held by InputController and removes ships that have left it. Releasing the button clears
 * Selecting and zeroes the box, which stops both the drawing and the list updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseRectUnitSelect : MonoBehaviour
{
    private Vector2 startPos;
    private Vector2 endPos;
    private Vector2 bandboxStartPos;
    private Vector2 bandboxEndPos;
    /// <summary>
    /// Static so other scripts can tell whether a drag is in progress; it is true from button-down
    /// until button-up.
    /// </summary>
    public static bool Selecting = false;
    /// <summary>
    /// World-space rectangle with a positive width and height, rebuilt each frame of a drag; it is
    /// reset to a zero rectangle on release.
    /// </summary>
    public static Rect SelectionBox;
    /// <summary>
    /// Created once on the first OnGUI call and shared by every instance through this static field.
    /// </summary>
    private static Material lineMaterial;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Selecting = true;
            startPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            bandboxStartPos = (Vector2)Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Selecting = false;
            // This check runs before the Selecting block below, so on the release frame neither
            // the box nor the selection list is updated again.
            SelectionBox = new Rect(new Vector2(0, 0), new Vector2(0, 0));
        }
        if (Selecting)
        {
            endPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            bandboxEndPos = (Vector2)Input.mousePosition;
            // Start minus end: a negative x2 means the drag went right and a negative y2 means it
            // went up, and the branches below pick the lower-left corner from these signs.
            float x2 = startPos.x - endPos.x;
            float y2 = startPos.y - endPos.y;

            if (x2 < 0 && y2 < 0)
            {
                SelectionBox = new Rect((Vector2)startPos, new Vector2(-x2, -y2));
            }
            // Example: start (2,5) and end (6,1) give x2=-4 and y2=4, so this branch builds a Rect
            // at (2,1) with size (4,4). If either difference is exactly zero, no branch matches
            // and SelectionBox keeps its last value.
            if (x2 < 0 && y2 > 0)
            {
                SelectionBox = new Rect(new Vector2(startPos.x, endPos.y), new Vector2(-x2, y2));
            }
            if (x2 > 0 && y2 < 0)
            {
                SelectionBox = new Rect(new Vector2(endPos.x, startPos.y), new Vector2(x2, -y2));
            }
            if (x2 > 0 && y2 > 0)
            {
                SelectionBox = new Rect(new Vector2(endPos.x, endPos.y), new Vector2(x2, y2));
            }
            AddUnitsAccordingToSelection();
        }
    }

    public void OnGUI()
    {
        // Builds a plain coloured material with alpha blending, no culling and the transparent
        // render queue (3000), so the GL lines below can be drawn.
        if (!lineMaterial)
        {
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            // HideAndDontSave keeps this runtime-made material out of the hierarchy and out of
            // saved scenes.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            lineMaterial.SetInt("_ZWrite", 1);
            lineMaterial.renderQueue = 3000;
        }
        lineMaterial.SetPass(0);
        if (Selecting)
        {
            GL.PushMatrix();
            GL.Begin(GL.LINES);
            GL.Color(new Color(0, 0.4f, 0.6f));
            // Input.mousePosition counts y from the bottom of the screen, while GUI drawing counts
            // y from the top, so each y is flipped as Screen.height - y.
            float newY = Screen.height;

            // GL.LINES joins vertices in pairs, so these eight vertices draw the four edges of the
            // rectangle: left, bottom, right and top.
            GL.Vertex3(bandboxStartPos.x, newY - bandboxStartPos.y, 1f);
            GL.Vertex3(bandboxStartPos.x, newY - bandboxEndPos.y, 1f);
            GL.Vertex3(bandboxStartPos.x, newY - bandboxEndPos.y, 1f);
            GL.Vertex3(bandboxEndPos.x, newY - bandboxEndPos.y, 1f);
            GL.Vertex3(bandboxEndPos.x, newY - bandboxEndPos.y, 1f);
            GL.Vertex3(bandboxEndPos.x, newY - bandboxStartPos.y, 1f);
            GL.Vertex3(bandboxEndPos.x, newY - bandboxStartPos.y, 1f);
            GL.Vertex3(bandboxStartPos.x, newY - bandboxStartPos.y, 1f);

            GL.End();
            GL.PopMatrix();
        }
    }

    /// <summary>
    /// Runs each frame during a drag, so a ship that leaves the box is deselected again right away.
    /// </summary>
    private void AddUnitsAccordingToSelection()
    {
        if (Selecting == true)
        {
            for (var i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
            {
                // Ships under construction or teleporting are skipped entirely, so they are
                // neither added nor removed, even if they were selected before.
                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting == true)
                {
                    continue;
                }

                // Rect.Contains tests only the x and y of the world position; the Contains check
                // on the list keeps duplicates out.
                if (SelectionBox.Contains(GameUnitsScanner.instance.playerShipsList[i].transform.position) && !InputController.instance.selectedPlayerUnitsList.Contains(GameUnitsScanner.instance.playerShipsList[i]))
                {
                    InputController.instance.selectedPlayerUnitsList.Add(GameUnitsScanner.instance.playerShipsList[i]);

                    // The "UnitSelected" child works as the visible selection marker and is kept
                    // in step with the list here and below.
                    GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(true);
                }
                if (!SelectionBox.Contains(GameUnitsScanner.instance.playerShipsList[i].transform.position) && InputController.instance.selectedPlayerUnitsList.Contains(GameUnitsScanner.instance.playerShipsList[i]))
                {
                    InputController.instance.selectedPlayerUnitsList.Remove(GameUnitsScanner.instance.playerShipsList[i]);
                    GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
                }
            }
        }
    }
}
