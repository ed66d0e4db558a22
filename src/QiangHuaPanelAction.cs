/*
 * Routes NGUI clicks by the clicked object's name: CloseButton closes QiangHuaPanel, and
 * QiangHuaButton runs the same enhancement attempt as the select key.
 */
using UnityEngine;

public class QiangHuaPanelAction : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }


    void OnClick()
    {
        switch (this.transform.name)
        {
            case "CloseButton":
                UIContainer.getInstance().activePanel("QiangHuaPanel", false, false, true, false, false, false);
                break;

            case "QiangHuaButton":
                QiangHuaPanel.instance.qianghua();
                break;
        }
    }
}
