/*
 * Provides a skeleton viewmodel: input is stored, and both input and animation-end events reach
 * HandleEvent, whose cases for None and one through seven are all empty. No transition is made, so
 * the state stays None and this class sets no animation index, direction or canInteract.
 */
using UnityEngine;

public class TemplateViewmodel : GrabsiumViewmodel
{
    public TemplateViewmodel(GrabsiumViewmodelController controller, ViewmodelCollection viewmodel, HandType hand) : base(controller, viewmodel, hand)
    {
    }

    /// <summary>
    /// Eight values, None plus one to seven, each with its own empty case below.
    /// </summary>
    enum TempViewmodelInteractState 
    {

        None,

            one,
            two,
            three,
            four,
            five,
            six,
            seven,

    }
    
    TempViewmodelInteractState state;
    
    public override void RecieveInput(ViewmodelInput input)
    {
        storedInput = input;
        HandleEvent(ViewmodelEvent.InputReceived);
    }

    public override void RequestNextAnimation(int animIndex)
    {
        HandleEvent(ViewmodelEvent.AnimationCompleted);
    }

    void HandleEvent(ViewmodelEvent type)
    {
        switch (state)
        {
            case TempViewmodelInteractState.None:
                break;
            case TempViewmodelInteractState.one:
                break;
            case TempViewmodelInteractState.two:
                break;
            case TempViewmodelInteractState.three:
                break;
            case TempViewmodelInteractState.four:
                break;
            case TempViewmodelInteractState.five:
                break;
            case TempViewmodelInteractState.six:
                break;
            case TempViewmodelInteractState.seven:
                break;
        }
    }


}
