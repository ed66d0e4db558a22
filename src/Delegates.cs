using UnityEngine;

/// <summary>
/// A load finished: name is the request name, obj the asset (null when the load failed).
/// </summary>
public delegate void onLoaded(string name, Object obj);

public delegate void onResourceGroupLoadFinish();

/// <summary>
/// loaded of total items of a group have come back; current is the last one's name.
/// </summary>
public delegate void onResourceGroupLoadProgress(int loaded, int total, string current);

public delegate void onPayResponse(bool isOk, string billno, string payment, string error_msg);

/// <summary>
/// An effect touched target; true means the hit counts.
/// </summary>
public delegate bool onEffectMoveColliderTrigger(BaseControl target);
