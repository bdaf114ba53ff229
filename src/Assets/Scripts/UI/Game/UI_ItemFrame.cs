/// <summary>
/// Shows one item as an icon with a use count; Create builds it from a prefab and SetItemData fills
/// it.
/// </summary>
public class UI_ItemFrame : UnityEngine.MonoBehaviour{
	public UnityEngine.UI.Image image;
	public UnityEngine.UI.Image selectImage;
	public UnityEngine.UI.Text countText;
	public ItemData id;

	public static UI_ItemFrame Create(UnityEngine.Transform parent){
		UI_ItemFrame ui_i = OBJ.CreateUI ("UI/Game/UI_ItemFrame", parent).GetComponent<UI_ItemFrame> ();
		return ui_i;
	}

	public void SetItemData(ItemData id){
		image.sprite = id.GetSprite ();
		// The count is written only when above 0; otherwise the text keeps whatever it already
		// showed.
		if (id.canUseCount > 0) {
			countText.text = id.canUseCount.ToString ();
		}
		this.id = id;
	}
}
