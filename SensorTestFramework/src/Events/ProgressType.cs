namespace SensorTestFramework.Events
{
    /// <summary>
    /// What a progress message reports: routines report their tasks, the framework raises the
    /// Routine, Prepare and Test steps.
    /// </summary>
    public enum ProgressType
    {
        BeginTask,
        ExecutePreCondition,
        FinishTask,
        RoutineStart,
        RoutineFinish,
        PrepareStart,
        PrepareFinish,
        TestStart,
        TestFinish
    }
}
