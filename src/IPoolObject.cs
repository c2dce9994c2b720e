/// <summary>
/// プールで使い回すオブジェクト
/// </summary>
public interface IPoolObject
{
    /// <summary>
    /// Implementers report IsLiving, and the pool calls the two hooks.
    /// </summary>
    bool IsLiving { get; }

    void Activated();

    void Deactivated();
}
