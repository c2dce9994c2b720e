/// <summary>
/// Contract with the same three calls as IHud: FirstShow, Show and Reset.
/// </summary>
public interface INewGui
{
    void FirstShow();

    void Show();

    void Reset();
}
