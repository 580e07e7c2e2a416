/// <summary>
/// Contract: SetTargetAmplitude takes a float; Finish and FinishImmediately take nothing.
/// </summary>
public interface IAmplitudeController
{
    void SetTargetAmplitude(float value);
    void Finish();
    void FinishImmediately();
}
