/// <summary>
/// Callback taking one untyped object and returning nothing.
/// </summary>
public delegate void OnValueChange(object message);
