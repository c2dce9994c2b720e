/// <summary>
/// AI制御の状態
/// </summary>
enum AIControlMode
{
    /// <summary>
    /// Suspending is 0, so default(AIControlMode) is Suspending.
    /// </summary>
    Suspending = 0,
    Battling,
}
