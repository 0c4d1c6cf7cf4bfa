/// <summary>
/// Abstract online-reward window declaring its reward entries and staying out of the managed window
/// list.
/// </summary>
public abstract class GameOnlineRewardWindowBase<T> : GameWindowBase<T> where T : GameOnlineRewardWindowBase<T>
{
    public abstract class OnlineReward
    {
        public abstract void SendReward();
    }
    public abstract OnlineReward[] LoginRewards { get; }

    protected override bool MainGroupManaged => false;
}
