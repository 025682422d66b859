/// <summary>
/// Handler of a progress event; progress goes from 0 to 1.
/// </summary>
public delegate void OnProgressEventHandler(float progress);
