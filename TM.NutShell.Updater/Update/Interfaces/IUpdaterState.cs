namespace TM.NutShell.Updater.Update.Interfaces
{
    /// <summary>
    /// A step of an update: it does its actions and names the step that follows.
    /// </summary>
    public interface IUpdaterState
    {
        /// <summary>
        /// True when the actions went as planned.
        /// </summary>
        bool HandleStateActions();

        /// <summary>
        /// The same, logging failures to the logger.
        /// </summary>
        bool HandleStateActions(object logger);

        IUpdaterState GetNext(bool handled);
    }
}
