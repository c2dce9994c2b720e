/// <summary>
/// HUD contract exposing player and result views plus FirstShow, Show and Reset.
/// </summary>
public interface IHud
{
    NewGuiPlayer[] Players { get; }

    NewGuiResult Result { get; }

    void FirstShow();

    void Show();

    void Reset();
}
