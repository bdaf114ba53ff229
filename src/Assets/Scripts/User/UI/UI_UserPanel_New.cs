/*
 * Shows one user's name, ID and icon in a common panel, filled either from a server reply for a
 * given ID or directly from the local user's info. Both Creator overloads go through Create, which
 * wires the buttons and hides the edit button. Set reveals that button only for the logged-in
 * user's own info when an account panel was passed in. Pressing edit opens that panel's info view
 * and closes this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 用户信息面板：显示服务器上一个用户的信息；是自己的账号时可以打开账号面板修改
/// </summary>
public class UI_UserPanel_New : MonoBehaviour
{
    public Text nameText;
    public Text idText;
    public Image iconImage;
    public Button editButton;   //修改自己的账号
    public Button closeButton;

    private UI_UserPanel up;

    static UI_UserPanel_New Create()
    {
        UI_UserPanel_New upn = OBJ.CreateUI("UI/UI_UserPanel_New").GetComponent<UI_UserPanel_New>();
        upn.closeButton.onClick.AddListener(upn.Close);
        upn.editButton.onClick.AddListener(upn.OnClickEditButton);
        upn.editButton.gameObject.SetActive(false);
        UI_Panel.Create(upn.transform, UI_Panel.PanelMode.Common);
        return upn;
    }

    /// <summary>
    /// 从服务器读取用户信息并显示
    /// </summary>
    public static UI_UserPanel_New Creator(string userID)
    {
        UI_UserPanel_New upn = Create();
        upn.nameText.text = "读取中...";
        upn.idText.text = userID;
        // The ID shows at once and a loading text stays until OnLoadUserInfoEnd or
        // OnLoadUserInfoError replaces it.
        ClientControl.Send("[UI]", userID, upn.OnLoadUserInfoEnd).De_errorCallback += upn.OnLoadUserInfoError;
        return upn;
    }

    /// <summary>
    /// 显示自己的账号
    /// </summary>
    public static UI_UserPanel_New Creator(UserInfo ui, UI_UserPanel up)
    {
        UI_UserPanel_New upn = Create();
        upn.up = up;
        upn.Set(ui);
        return upn;
    }

    void OnLoadUserInfoEnd(JsonTI jti)
    {
        if (jti.userInfo == null)
        {
            nameText.text = "没有这个用户";
            return;
        }
        Set(jti.userInfo);
    }

    void OnLoadUserInfoError(Exception ex)
    {
        nameText.text = "读取失败！" + ex.Message;
    }

    void Set(UserInfo ui)
    {
        nameText.text = ui.name;
        if (ui.isAdministrator)
        {
            nameText.text += " - (" + ui.AdministratorName() + ")";
        }
        idText.text = ui.id;
        iconImage.sprite = SpriteManager.GetSprite(ui.iconID);
        // up is only set by the second Creator overload, so a panel opened by ID never shows edit,
        // even for the user's own ID.
        editButton.gameObject.SetActive(up != null && User.GetUserInfo() != null && User.GetUserID() == ui.id);
    }

    void OnClickEditButton()
    {
        up.infoPanel.SetActive(true);
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
