/*
 * Touch controls for the craft scene, acting on Scr_InventoryCraft.In's drag cursor. A pointer
 * down records where the touch starts, and dragging moves the cursor in whole-unit steps only
 * where the border layer is hit. While dragging, the part under the cursor is previewed in two
 * Images. Buttons place item_obj at the cursor within the point budget, delete the non-hero part
 * under it, or rotate the cursor 90 degrees clockwise. Placement parents parts to the box of the
 * object tagged "Player".
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

[RequireComponent(typeof(EventTrigger))]
public class Scr_Mobile_Tud : MonoBehaviour, IPointerDownHandler, IDragHandler
{

	public static Scr_Mobile_Tud instance;
	public static Scr_Mobile_Tud In
	{
		get { return Scr_Mobile_Tud.instance; }
	}


	public GameObject item_obj;
	Vector3 begin_point;
	Vector3 end_point;
	Vector3 touchInput = Vector3.zero;
    public LayerMask layer;
    public LayerMask layerBox;
    public Image img_showitem;
    public Image img_showitem2;

    void Start () {
		instance = this;
	}
	
	void Update () {

	}


	public void OnPointerDown(PointerEventData eventData)
	{

		// The start point is updated on each 32-pixel step in OnDrag, so movement is measured from
		// the last step.
		begin_point = eventData.position;
	}


	public void btnCraft()
	{

		// Whatever non-hero part sits under the cursor is removed first, so placing replaces it.
		btnDele ();

		RaycastHit2D hit2Dborder = Physics2D.Raycast (Scr_InventoryCraft.In.draggingGameObject.transform.position, Vector2.zero, 1, layer);

		

		// Placement happens only when the cursor lies over a collider on the border layer.
		if (hit2Dborder) {

			Debug.Log ("hit2Dborder");
			if (item_obj != null) {

				Debug.Log (item_obj.name);

				// Budget check. For example, 100 points with a maximum of 120 and an item worth 25
				// gives 125, which is rejected.
				if ((item_obj.GetComponent<ScrBox> ().point + Scr_InventoryCraft.In.point) <= Scr_InventoryCraft.In.point_max) {
					// Raised at once, and overwritten by Scr_InventoryCraft's once-a-second
					// recount of box's children.
					Scr_InventoryCraft.In.point += item_obj.GetComponent<ScrBox> ().point;

					GameObject part = Instantiate (Resources.Load (item_obj.name), Scr_InventoryCraft.In.draggingGameObject.transform.position, Scr_InventoryCraft.In.draggingGameObject.transform.rotation) as GameObject;
					// Passing true keeps the cursor's world position and rotation for the new
					// part.
					part.transform.SetParent (GameObject.FindGameObjectWithTag ("Player").transform.GetComponent<Player_Control> ().box, true);
					// The index is the whole part of the distance from this object to the Player,
					// minus 1. For example, a distance of 4.7 gives 4 - 1 = 3.
					part.transform.SetSiblingIndex ((int)Vector3.Distance (transform.position, GameObject.FindGameObjectWithTag ("Player").transform.position) - 1);

				}
			}

		}
	}


    public void btnDele()
    {
        RaycastHit2D hit2DBox = Physics2D.Raycast(Scr_InventoryCraft.In.draggingGameObject.transform.position, Vector2.zero, 1, layerBox);

        if (hit2DBox)
        {
            if (hit2DBox.collider.gameObject.GetComponent<ScrBox>().typebox != ScrType.type_box.hero)
            {
                Destroy(hit2DBox.collider.gameObject);
            }
        }
    }

    public void btnRot()
	{
		Scr_InventoryCraft.In.draggingGameObject.transform.Rotate (new Vector3 (0, 0, -90));
	}



	public void OnDrag(PointerEventData eventData)
	{
		if (Scr_InventoryCraft.In.mobile) {

			end_point = eventData.position;
			touchInput = Vector3.zero;

			// The drag must exceed 32 pixels before it moves the cursor. For example, a 40-pixel
			// drag right gives (-40,0)/32 = (-1.25,0), newPo becomes x+1.25, and rounding moves
			// the cursor one unit. Shorter drags leave touchInput at zero.
			if (Vector3.Distance (begin_point, end_point) > 32) {
				touchInput = (begin_point - end_point) / 32;
				begin_point = eventData.position;
			}


			Vector3 newPo = Scr_InventoryCraft.In.draggingGameObject.transform.position - touchInput;


			// A move is accepted only if the new point hits the border layer, which keeps the
			// cursor inside the build area.
			RaycastHit2D hit2Dborder = Physics2D.Raycast (newPo, Vector2.zero, 1, layer);
			if (hit2Dborder) {
				Scr_InventoryCraft.In.draggingGameObject.transform.position = new Vector3(RoundToWhole(newPo.x), RoundToWhole(newPo.y), 0);
			}

            //Check Box////

            RaycastHit2D hit2DBox = Physics2D.Raycast(Scr_InventoryCraft.In.draggingGameObject.transform.position, Vector2.zero, 1, layerBox);
            if (hit2DBox)
            {
                img_showitem.gameObject.active = true;
                img_showitem.sprite = hit2DBox.collider.GetComponent<SpriteRenderer>().sprite;
                // The second image shows the part's first child sprite when there is one, and is
                // hidden otherwise.
                if (hit2DBox.collider.transform.childCount > 0)
                {
                    if (hit2DBox.collider.transform.GetChild(0).GetComponent<SpriteRenderer>() != null)
                    {
                        img_showitem2.gameObject.active = true;
                        img_showitem2.sprite = hit2DBox.collider.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        img_showitem2.gameObject.active = false;
                    }
                }
                else
                {
                    img_showitem2.gameObject.active = false;
                }
            }
            else
            {
                img_showitem.gameObject.active = false;
                img_showitem2.gameObject.active = false;
            }
        }

	}



	public static float RoundToWhole(float a)
	{
		return Mathf.Round(a);
	}






}
