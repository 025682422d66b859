/// <summary>
/// Handler of an event that carries no value (ready, complete, finished...).
/// </summary>
public delegate void OnEvent();
