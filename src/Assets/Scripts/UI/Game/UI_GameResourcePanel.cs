/// <summary>
/// Keeps one UI_GameResourceFrame per shown resource inside the grid, driven by the three
/// GameResourceManager events it subscribes to in Awake. Adding creates a frame only for data with
/// isShow set. Revising finds frames by reference to the same data, then starts their value pop and
/// refreshes the icon.
/// </summary>
public class UI_GameResourcePanel : UnityEngine.MonoBehaviour{
	public UnityEngine.UI.GridLayoutGroup grid;//网格布局组件
	private System.Collections.Generic.List<UI_GameResourceFrame> list = new System.Collections.Generic.List<UI_GameResourceFrame>();

	private void Awake(){
		GameResourceManager.GetInstance ().E_AddGameResourceData += OnAddGameResourceData;
		GameResourceManager.GetInstance ().E_ReviseGameResource += OnReviseGameResource;
		GameResourceManager.GetInstance ().E_DeleteGameResource += OnDeleteGameResource;
	}

	private void OnAddGameResourceData(GameResourceData grd){
		if (grd.isShow) {
			list.Add (UI_GameResourceFrame.Create (grd, this.grid.transform));
		}
	}

	private void OnReviseGameResource(GameResourceData grd){
		for (int i = 0; i < list.Count; i++) {
			if (list [i].grd == grd) {
				list [i].SetValue ();
				list [i].SetIcon (grd.icon);
			}
		}
	}

	private void OnDeleteGameResource(GameResourceData grd){
		for (int i = 0; i < list.Count; i++) {
			if (list [i].grd == grd) {
				Destroy (list [i].gameObject);
				// Returns after the first match, so each delete event removes at most one frame.
				list.RemoveAt (i);
				return;
			}
		}
	}
}
