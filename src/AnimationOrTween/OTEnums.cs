namespace AnimationOrTween
{
  /// <summary>
  /// Some of the enums used by both
  /// TweenPosition and TweenRotation
  /// </summary>
  
  public enum Direction
  {
    /// <summary>
    /// Reverse and Forward are -1 and 1, the same values DisableCondition uses.
    /// </summary>
    Reverse = -1,
    Toggle = 0,
    Forward = 1,
  }
  
  /// <summary>
  /// Condition determines if something is allowed to happen (such as Reverse direction)
  /// </summary>

  public enum EnableCondition
  {
    DoNothing,
    EnableThenPlay,
  }


  /// <summary>
  /// Condition determines if something is allowed to happen (such as Reverse direction)
  /// </summary>

  public enum DisableCondition
  {
    /// <summary>
    /// These match Direction's signs: -1 reverse, 1 forward, and 0 never disables.
    /// </summary>
    DisableAfterReverse = -1,
    DoNotDisable = 0,
    DisableAfterForward = 1,
  }
}
