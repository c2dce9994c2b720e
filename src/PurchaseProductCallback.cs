/// <summary>
/// error is true when the purchase failed.
/// </summary>
public delegate void PurchaseProductCallback(bool error);
