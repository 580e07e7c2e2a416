namespace KinematicCharacterController
{
    public enum StepHandlingMethod
    {
        /// <summary>
        /// None is 0, so a default value means None.
        /// </summary>
        None,
        Standard,
        Extra
    }
}
