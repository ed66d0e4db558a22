using UnityEngine;

//[FileName: J_EasyTouchTemplate.cs]
//[Purpose: 为了统一风格, EasyTouch类原样照抄, 里面内容是一个空模版, 供复制使用]
[System.Serializable]
public class J_EasyTouchTemplate : MonoBehaviour {
}
