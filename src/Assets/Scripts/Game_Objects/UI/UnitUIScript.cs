/*
 * Turns per-slot UI coordinates set in the Inspector into three position lists, one each for
 * turrets, hangars and point-defence turrets, sized by the slot counts of the ShipAI on the same
 * object. Awake creates the empty lists and finds the ShipSprite child. Start reads the slot
 * counts and then fills the lists in slot order, so index i of each list holds the position for
 * slot i.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitUIScript : MonoBehaviour
{
    // Used in MapScreenController.cs
    public enum UnitSetup
    {
        Carrier1,
        Destroyer1
    }

    // Shipsprite game object
    public GameObject shipSprite;

    // UI Stuff
    public int amountTurrets;
    /// <summary>
    /// Like amountTurrets, these are overwritten in Start with the ShipAI's hangar and
    /// point-defence slot counts, so any value set in the Inspector is replaced.
    /// </summary>
    public int amountHangars;
    public int amountPDTurrets;

    /// <summary>
    /// Turret slot coordinates 1 to 6; the numbering starts at 1 while list indices start at 0, so
    /// turretUIXPOS1 lands at index 0. Only the first amountTurrets pairs are read.
    /// </summary>
    public float turretUIXPOS1;
    public float turretUIYPOS1;

    public float turretUIXPOS2;
    public float turretUIYPOS2;

    public float turretUIXPOS3;
    public float turretUIYPOS3;

    public float turretUIXPOS4;
    public float turretUIYPOS4;

    public float turretUIXPOS5;
    public float turretUIYPOS5;

    public float turretUIXPOS6;
    public float turretUIYPOS6;

    /// <summary>
    /// Hangar slot coordinates 1 to 5; only the first amountHangars pairs are read.
    /// </summary>
    public float hangarUIXPOS1;
    public float hangarUIYPOS1;

    public float hangarUIXPOS2;
    public float hangarUIYPOS2;

    public float hangarUIXPOS3;
    public float hangarUIYPOS3;

    public float hangarUIXPOS4;
    public float hangarUIYPOS4;

    public float hangarUIXPOS5;
    public float hangarUIYPOS5;

    /// <summary>
    /// Point-defence slot coordinates 1 to 12; only the first amountPDTurrets pairs are read.
    /// </summary>
    public float PDUIXPOS1;
    public float PDUIYPOS1;

    public float PDUIXPOS2;
    public float PDUIYPOS2;

    public float PDUIXPOS3;
    public float PDUIYPOS3;

    public float PDUIXPOS4;
    public float PDUIYPOS4;

    public float PDUIXPOS5;
    public float PDUIYPOS5;

    public float PDUIXPOS6;
    public float PDUIYPOS6;

    public float PDUIXPOS7;
    public float PDUIYPOS7;

    public float PDUIXPOS8;
    public float PDUIYPOS8;

    public float PDUIXPOS9;
    public float PDUIYPOS9;

    public float PDUIXPOS10;
    public float PDUIYPOS10;

    public float PDUIXPOS11;
    public float PDUIYPOS11;

    public float PDUIXPOS12;
    public float PDUIYPOS12;

    /// <summary>
    /// Filled by AddAllPositionsToLists in Start and still empty after Awake, so anything reading
    /// them before Start sees no positions.
    /// </summary>
    public List<SlotUIPosition> turretUIPositions;
    public List<SlotUIPosition> hangarUIPositions;
    public List<SlotUIPosition> pdUIPositions;

    public GameObject selectedUnitSlot;

    /// <summary>
    /// A plain mutable pair; each list entry is its own instance holding copies of the two floats
    /// as they were at Start.
    /// </summary>
    public class SlotUIPosition
    {
        public float x;
        public float y;
    }

    void Awake()
    {
        turretUIPositions = new List<SlotUIPosition>();
        hangarUIPositions = new List<SlotUIPosition>();
        pdUIPositions = new List<SlotUIPosition>();
        // Requires a direct child named ShipSprite; transform.Find returns null otherwise, and
        // reading gameObject from it throws.
        shipSprite = transform.Find("ShipSprite").gameObject;
    }

    void Start()
    {
        // Requires a ShipAI on the same object; its three slot lists decide how many positions
        // each list receives.
        amountTurrets = transform.GetComponent<ShipAI>().turretSlots.Count;
        amountHangars = transform.GetComponent<ShipAI>().hangarSlots.Count;
        amountPDTurrets = transform.GetComponent<ShipAI>().pdTurretSlots.Count;

        // Runs once; the lists are not cleared first, so a second call would append another full
        // set of entries.
        AddAllPositionsToLists();
    }

    void AddAllPositionsToLists()
    {
        // Each index has its own branch, so more than six turret slots still yield six entries;
        // e.g. eight slots leave turretUIPositions with Count 6 and slots 6 and 7 without a
        // position.
        for (int i = 0; i < amountTurrets; i++)
        {
            if (i == 0)
            {
                // A new SlotUIPosition per entry keeps list items independent, so editing one
                // slot's position later does not move another.
                SlotUIPosition position = new SlotUIPosition();
                position.x = turretUIXPOS1;
                position.y = turretUIYPOS1;
                turretUIPositions.Add(position);
            }
            if (i == 1)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = turretUIXPOS2;
                position.y = turretUIYPOS2;
                turretUIPositions.Add(position);
            }
            if (i == 2)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = turretUIXPOS3;
                position.y = turretUIYPOS3;
                turretUIPositions.Add(position);
            }
            if (i == 3)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = turretUIXPOS4;
                position.y = turretUIYPOS4;
                turretUIPositions.Add(position);
            }
            if (i == 4)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = turretUIXPOS5;
                position.y = turretUIYPOS5;
                turretUIPositions.Add(position);
            }
            if (i == 5)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = turretUIXPOS6;
                position.y = turretUIYPOS6;
                turretUIPositions.Add(position);
            }
        }
        // Hangars stop at five: branches exist only for i from 0 to 4, so a sixth slot adds
        // nothing.
        for (int i = 0; i < amountHangars; i++)
        {
            if (i == 0)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = hangarUIXPOS1;
                position.y = hangarUIYPOS1;
                hangarUIPositions.Add(position);
            }
            if (i == 1)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = hangarUIXPOS2;
                position.y = hangarUIYPOS2;
                hangarUIPositions.Add(position);
            }
            if (i == 2)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = hangarUIXPOS3;
                position.y = hangarUIYPOS3;
                hangarUIPositions.Add(position);
            }
            if (i == 3)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = hangarUIXPOS4;
                position.y = hangarUIYPOS4;
                hangarUIPositions.Add(position);
            }
            if (i == 4)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = hangarUIXPOS5;
                position.y = hangarUIYPOS5;
                hangarUIPositions.Add(position);
            }
        }
        // Point-defence slots stop at twelve, matching PDUIXPOS1 to PDUIXPOS12; with three slots
        // only the branches for i of 0, 1 and 2 run, and the list ends with Count 3.
        for (int i = 0; i < amountPDTurrets; i++)
        {
            if (i == 0)
            {
                // Each branch pairs the X and Y fields that share one number.
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS1;
                position.y = PDUIYPOS1;
                pdUIPositions.Add(position);
            }
            if (i == 1)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS2;
                position.y = PDUIYPOS2;
                pdUIPositions.Add(position);
            }
            if (i == 2)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS3;
                position.y = PDUIYPOS3;
                pdUIPositions.Add(position);
            }
            if (i == 3)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS4;
                position.y = PDUIYPOS4;
                pdUIPositions.Add(position);
            }
            if (i == 4)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS5;
                position.y = PDUIYPOS5;
                pdUIPositions.Add(position);
            }
            if (i == 5)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS6;
                position.y = PDUIYPOS6;
                pdUIPositions.Add(position);
            }
            if (i == 6)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS7;
                position.y = PDUIYPOS7;
                pdUIPositions.Add(position);
            }
            if (i == 7)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS8;
                position.y = PDUIYPOS8;
                pdUIPositions.Add(position);
            }
            if (i == 8)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS9;
                position.y = PDUIYPOS9;
                pdUIPositions.Add(position);
            }
            if (i == 9)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS10;
                position.y = PDUIYPOS10;
                pdUIPositions.Add(position);
            }
            if (i == 10)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS11;
                position.y = PDUIYPOS11;
                pdUIPositions.Add(position);
            }
            if (i == 11)
            {
                SlotUIPosition position = new SlotUIPosition();
                position.x = PDUIXPOS12;
                position.y = PDUIYPOS12;
                pdUIPositions.Add(position);
            }
        }
    }
}
