/// <summary>
/// Called by FacebookManager when a login, data request or disconnect ends: whether it succeeded,
/// and the SDK's result for it (a login or graph result), or null.
/// </summary>
public delegate void FacebookCallback(bool success, object result);
