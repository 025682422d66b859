/// <summary>
/// Handler of a request's complete or error event.
/// </summary>
public delegate void OnRequestEventHandler(ARM.utils.request.ARMRequestVO vo);
