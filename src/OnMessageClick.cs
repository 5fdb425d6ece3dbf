/// <summary>
/// Callback taking one object, named message, and returning nothing.
/// </summary>
public delegate void OnMessageClick(object message);
