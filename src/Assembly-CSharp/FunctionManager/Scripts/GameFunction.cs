/*
 * Two tagged action functions, declared on a FunctionRoot_Action subclass, that win the game and
 * open a dialog box.
 */
using UnityEngine;

public class GameFunction : FunctionRoot_Action
{
    [FunctionInfoAttribute(Name = "游戏胜利", Explain = "让游戏直接胜利")]
    public static void Win()
    {
        Game.Win();
    }

    [FunctionInfoAttribute(Name = "创建对话框", Explain = "让游戏直接胜利", Text = "创建一个对话框，图片为·，名字为·，内容为·")]
    public static void CreateDialogBox(Sprite sprite,string name,string content)
    {
        UI_DialogBox.Create(sprite,name,content);
    }
}
