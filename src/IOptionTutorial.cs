/// <summary>
/// One page of the option tutorial, turned on and off by OptionTutorialManager.
/// </summary>
public interface IOptionTutorial
{
    void TutorialOn();
    void TutorialOff();
}
