/// <summary>
/// A skin's state; SkinItem plays it as an animator state.
/// </summary>
public enum SkinState
{
    Locked,
    Unlocked,
    Selected,
}
