/*
 * Marks a ship's move destination with a pulsing icon and a scrolling line from that point back to
 * the ship. The script sits on a child of the ship, reading ShipAI from the parent and faction and
 * tier from the sibling "ShipSprite". Awake and Start set up the sprite, the line and, for ships
 * that are neither fighters nor stations, a small kinematic trigger body. For player ships, Update
 * animates the icon and keeps the line's far end on the ship. LateUpdate pins the icon back at the
 * stored destination, because otherwise it would move with its parent, and hides it once the ship
 * comes close. Stations switch the icon off in Start.
 */
using UnityEngine;

public class MoveIconScript : MonoBehaviour
{

    public GameController.Faction faction;
    public EnemyAIController.UnitTier unitTier;

    private Color moveIconColor;
    private SpriteRenderer moveIconSpriteRenderer;
    private BoxCollider2D moveIconBoXCollider;
    private LineRenderer moveLineRenderer;
    public float updateTime;
    /// <summary>
    /// Time.time at which LateUpdate next runs its arrival check; it is first set in Start.
    /// </summary>
    private float nextUpdate;
    /// <summary>
    /// World-space destination written back to the transform every LateUpdate; it starts at the
    /// ship's own position.
    /// </summary>
    private Vector3 movePosition = new Vector3(0,0,0);

    private ShipAI shipAI;

    void Awake()
    {
        Color moveColor = new Color32(128, 250, 255, 160);

        shipAI = transform.parent.GetComponent<ShipAI>();

        if (transform.GetComponent<SpriteRenderer>() != null)
        {
            moveIconSpriteRenderer = transform.GetComponent<SpriteRenderer>();
            moveIconColor = moveColor;
            moveIconSpriteRenderer.color = moveColor;
            moveIconSpriteRenderer.sortingLayerName = "FogOfWar";
            moveIconSpriteRenderer.sortingOrder = 1;
        }

        // Fighters and stations get no collider. Other ships get a 0.2 by 0.2 trigger box.
        if(transform.GetComponent<BoxCollider2D>() == null && transform.parent.tag != "Fighter" && transform.parent.GetComponent<ShipAI>().unitType != ShipAI.UnitType.Station)
        {
            gameObject.AddComponent<BoxCollider2D>();
            gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
            Vector2 boxColliderSize = new Vector2(0.2f, 0.2f);
            gameObject.GetComponent<BoxCollider2D>().size = boxColliderSize;
        }

        if(transform.GetComponent<LineRenderer>() == null)
        {
            gameObject.AddComponent<LineRenderer>();
        }

        moveLineRenderer = GetComponent<LineRenderer>();
        moveLineRenderer.material = Resources.Load("Materials/SectorLineMaterial") as Material;
        // A texture scale of 2 together with Tile mode repeats the line texture along its length,
        // and Update scrolls it.
        moveLineRenderer.material.mainTextureScale = new Vector2(2, 1);
        moveLineRenderer.textureMode = LineTextureMode.Tile;

        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0.4f);
        curve.AddKey(1, 0.4f);

        moveLineRenderer.widthCurve = curve;
        // The multiplier scales the constant 0.4 curve, so the drawn width is 0.4 × 0.4 = 0.16
        // world units.
        moveLineRenderer.widthMultiplier = 0.4f;
        moveLineRenderer.startColor = moveColor;
        moveLineRenderer.endColor = moveColor;
        movePosition = transform.parent.position;
        // Both ends start on the ship, so the line has zero length until a destination is set.
        moveLineRenderer.SetPosition(0, transform.parent.position);
        moveLineRenderer.SetPosition(1, transform.parent.position);

        gameObject.layer = 11;
    }

    void Start()
    {
        // The arrival check runs at most once per second.
        updateTime = 1f;
        nextUpdate = Time.time + updateTime;

        faction = transform.parent.Find("ShipSprite").GetComponent<ShipUnit>().faction;
        unitTier = transform.parent.Find("ShipSprite").GetComponent<ShipUnit>().unitTier;
        gameObject.tag = "MoveIcon";

        // Non-player icons are hidden. Update also keeps their line off, because
        // moveIconSpriteRenderer stays non-null only when a sprite exists, and the line is only
        // shown for the player.
        if (faction != GameController.Faction.Player && GetComponent<SpriteRenderer>() != null)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }

        if (transform.GetComponent<BoxCollider2D>() != null)
        {
            moveIconBoXCollider = transform.GetComponent<BoxCollider2D>();
        }

        if (transform.parent.tag != "Fighter" && transform.parent.GetComponent<ShipAI>().unitType != ShipAI.UnitType.Station)
        {
            // The kinematic body lets the trigger collider take part in physics contacts without
            // forces moving it.
            if (transform.GetComponent<Rigidbody2D>() == null)
            {
                gameObject.AddComponent<Rigidbody2D>();
            }
            gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            gameObject.GetComponent<Rigidbody2D>().simulated = true;
        }

        if (transform.GetComponent<BoxCollider2D>() != null && transform.parent.tag == "Fighter" || transform.parent.GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station)
        {
            Destroy(GetComponent<BoxCollider2D>());
        }

        if (transform.GetComponent<Rigidbody2D>() != null && transform.parent.tag == "Fighter" || transform.parent.GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station)
        {
            Destroy(GetComponent<Rigidbody2D>());
        }

        // A station never shows the icon. The whole object is deactivated here, and Update also
        // returns early for stations.
        if (shipAI.unitType == ShipAI.UnitType.Station)
        {
            if (GetComponent<SpriteRenderer>() != null)
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }

            if (moveLineRenderer != null)
            {
                moveLineRenderer.enabled = false;
            }

            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(shipAI.unitType == ShipAI.UnitType.Station)
        {
            return;
        }

        if (faction == GameController.Faction.Player && moveIconSpriteRenderer != null)
        {
            if(moveLineRenderer.enabled == false)
            {
                moveLineRenderer.enabled = true;
            }

            // Point 0 stays at the destination set through DrawMoveLine, and point 1 follows the
            // ship each frame. The texture scrolls by 0.5 per second to give the moving-dashes
            // look.
            PingPongMoveIcon();
            moveLineRenderer.material.mainTextureOffset = new Vector2(Time.time * 0.5f, 0);
            moveLineRenderer.SetPosition(1, transform.parent.position);
        }
        else if(moveLineRenderer.enabled == true)
        {
            moveLineRenderer.enabled = false;
        }
    }

    void LateUpdate()
    {
        if (faction == GameController.Faction.Player)
        {
            // As a child object, the icon would otherwise turn and travel with its ship, so its
            // world rotation and position are reset every frame.
            transform.rotation = Quaternion.identity;
            transform.position = movePosition;

            if (Time.time > nextUpdate)
            {
                // If the ship is within 1.2 units of the destination, the icon is deactivated,
                // which also stops its Update and LateUpdate until it is set active again.
                if(Vector2.Distance(transform.parent.position, transform.position) < 1.2f)
                {
                    gameObject.SetActive(false);
                }

                nextUpdate = Time.time + updateTime;
            }
        }
    }

    /// <summary>
    /// The transform itself moves to the new position on the next LateUpdate; the line is redrawn
    /// right away.
    /// </summary>
    public void ChangeMoveIconPosition(Vector3 newPosition)
    {
        movePosition = newPosition;
        DrawMoveLine();
    }

    public void DrawMoveLine()
    {
        moveLineRenderer.SetPosition(0, movePosition);
        moveLineRenderer.SetPosition(1, transform.parent.position);
    }

    void PingPongMoveIcon()
    {
        // Mathf.PingPong returns a value between 0 and 0.2, so the alpha swings between 0.6 and
        // 0.8. Example: at Time.time 0.2 the PingPong gives 0.1, so the alpha is 0.7.
        moveIconColor.a = Mathf.PingPong(Time.time * 0.5f, 0.2f) - 0.2f + 0.8f;
        moveIconSpriteRenderer.color = moveIconColor;
    }
}
