public enum PlayerShowMode
{
    /// <summary>
    /// None is 0, the default, and is distinct from Hidden.
    /// </summary>
    None = 0,

        /// <summary>
        /// 非表示
        /// </summary>
    Hidden,

        /// <summary>
        /// 出現中
        /// </summary>
    Appearing,

        /// <summary>
        /// 姿がみえている
        /// </summary>
    Showing,
}
