/*
 * Swaps the hardware cursor texture for the rest of the game through a static instance. Start
 * fixes the hotspot at (5,5) and sets the default cursor, or disables the component on handheld
 * mobile devices. Releasing any mouse button resets to the default cursor. SetMouseCursor maps
 * each enum value to its texture but ignores requests while the pointer is over UI. CursorOnButton
 * sets the button cursor without that check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseCursorHelper : MonoBehaviour
{
    /// <summary>
    /// SetMouseCursor has a branch for each of these 15 values, and each branch uses its own
    /// texture field.
    /// </summary>
    public enum MouseCursor { Default, Pan, BoxSelect, MoveUnit, OnButton, Push,
        OnTarget, Select, SelectMinus, SelectPlus, SelectPush, SelectPushMinus, SelectPushPlus,Waypoint, SmallGrab
    };

    public MouseCursor mouseCursor = MouseCursor.Default;

    public static MouseCursorHelper instance;

    bool clickOnGUIElement;
    /// <summary>
    /// Start overwrites this with (5,5), so an inspector value is not kept.
    /// </summary>
    public Vector2 hotSpot = Vector2.zero;

    public Texture2D defaultCursor;
    public Texture2D defaultCursor64;

    public Texture2D panCursor;
    public Texture2D boxSelectCursor;

    public Texture2D cursorMoveUnits;
    public Texture2D cursorOnButton;
    public Texture2D cursorPush;

    public Texture2D cursorOnTarget;
    public Texture2D cursorSelect;
    public Texture2D cursorSelectMinus;
    public Texture2D cursorSelectPlus;
    public Texture2D cursorSelectPush;
    public Texture2D cursorSelectPushMinus;
    public Texture2D cursorSelectPushPlus;

    public Texture2D cursorWaypoint;

    public Texture2D cursorSmallGrab;

    public CursorMode cursorMode = CursorMode.Auto;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        hotSpot = new Vector2(5, 5);

        if (Application.isMobilePlatform && SystemInfo.deviceType == DeviceType.Handheld)
        {
            // Disabling stops Update only, so other scripts can still call SetMouseCursor and
            // change the cursor.
            enabled = false;
        }
        else
        {
            Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
        }
    }

    void Update()
    {
        // Releasing the left, right or middle button resets the cursor, so temporary cursors like
        // pan or box select last only while a button is held.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
        {
            ResetMouseCursor();
        }
    }

    /// <summary>
    /// Unity sends these only when the mouse enters or leaves a collider on this object.
    /// </summary>
    void OnMouseEnter()
    {
        Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
    }

    void OnMouseExit()
    {
        // A null texture restores the system cursor.
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
    }

    public void SetMouseCursor(MouseCursor cursor)
    {
        clickOnGUIElement = false;
        DetectClickOnGUIElement();
        // Over a UnitButton or UI-layer element the request is dropped and the current cursor
        // stays.
        if (clickOnGUIElement)
            return;

        if (cursor == MouseCursor.Default)
        {
            Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.BoxSelect)
        {
            Cursor.SetCursor(boxSelectCursor, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.Pan)
        {
            Cursor.SetCursor(panCursor, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.MoveUnit)
        {
            Cursor.SetCursor(cursorMoveUnits, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.OnButton)
        {
            Cursor.SetCursor(cursorOnButton, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.Push)
        {
            Cursor.SetCursor(cursorPush, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.OnTarget)
        {
            Cursor.SetCursor(cursorOnTarget, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.Select)
        {
            Cursor.SetCursor(cursorSelect, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.SelectMinus)
        {
            Cursor.SetCursor(cursorSelectMinus, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.SelectPlus)
        {
            Cursor.SetCursor(cursorSelectPlus, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.SelectPush)
        {
            Cursor.SetCursor(cursorSelectPush, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.SelectPushMinus)
        {
            Cursor.SetCursor(cursorSelectPushMinus, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.SelectPushPlus)
        {
            Cursor.SetCursor(cursorSelectPushPlus, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.Waypoint)
        {
            Cursor.SetCursor(cursorWaypoint, hotSpot, cursorMode);
        }

        if (cursor == MouseCursor.SmallGrab)
        {
            Cursor.SetCursor(cursorSmallGrab, hotSpot, cursorMode);
        }
    }

    public void ResetMouseCursor()
    {
        Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
    }

    /// <summary>
    /// Skips the UI check, so it works while the pointer is over a button, where SetMouseCursor
    /// would return early.
    /// </summary>
    public void CursorOnButton()
    {
        Cursor.SetCursor(cursorOnButton, hotSpot, cursorMode);
    }

    private void DetectClickOnGUIElement()
    {
        PointerEventData pointData = new PointerEventData(EventSystem.current);
        // Uses the mouse position, unlike the touch-based copy of this check in
        // MapTouchInputController.
        pointData.position = Input.mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointData, raycastResults);

        for (int i = 0; i < raycastResults.Count; i++)
        {
            // Layer 5 is Unity's built-in UI layer; any matching hit sets the flag, which the
            // caller resets first.
            if (raycastResults[i].gameObject.tag == "UnitButton" || raycastResults[i].gameObject.layer == 5)
            {
                clickOnGUIElement = true;
            }
        }
    }
}
