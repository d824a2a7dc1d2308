/*
 * Shows one skill in the book: its name, level number, greyed-out state, selection frame, arrow
 * and animated circle. The controller drives it through Enable, Disable, Select, SetArrowVisible
 * and SetCircleVisible. Each of these records its state in a bool, so OnEnable can apply that
 * state again when the object is re-enabled.
 */
using System.Globalization;
using UnityEngine;

public class BookSkillView : PowerView 
{
  public iOsStyleNumber levelNumber; 
	public GameObject disabledState;
	public GameObject selection;
  public SpriteText skillName;
  public string skillId;
  public GameObject arrow;

  private bool disabledValue;
  private bool selectedValue;
  private bool arrowValue;
  private bool circleValue;

  protected override void OnEnable()
  {
    base.OnEnable();

    // In the editor, before the component has started, no state is applied again.
    if(!m_started && !Application.isPlaying)
    {
       return;
    }

    if(disabledValue)
	  {
      // A disabled view always shows level 0, whatever the skill's level is.
      levelNumber.SetValue(0);
		  disabledState.SetActiveRecursively(true);
	  }
	  else
	  {
		  disabledState.SetActiveRecursively(false);
    }

    Select(selectedValue);
    SetCircleVisible(circleValue);
    SetArrowVisible(arrowValue);
  }

  public override void Start()
  {
    base.Start();
    if(Application.isPlaying)
    {
      Skill skill = SkillFactory.CreateSkill(skillId, 0);
      // The name comes from a level-0 instance and is title-cased with the ru-RU culture.
      skillName.Text = new CultureInfo("ru-RU").TextInfo.ToTitleCase(skill.Name);
    }
  }

  public void UpdateLabelLevel()
  {
		levelNumber.SetValue(((Skill)Power).SkillLevel);
  }

  public void Select(bool value)
  {
    selection.SetActiveRecursively(value);
    selectedValue = value;
  }

  public void Enable()
  {
		disabledValue = false;
		disabledState.SetActiveRecursively(false);
  }

  public void Disable()
	{
		disabledValue = true;
		levelNumber.SetValue(0);
		disabledState.SetActiveRecursively(true);
  }

	public void SetArrowVisible(bool value)
	{
		arrowValue = value;
		arrow.SetActiveRecursively(value);
	}

  /// <summary>
  /// The circle animation is started when shown and stopped when hidden, so it never plays while
  /// invisible.
  /// </summary>
  public void SetCircleVisible(bool value)
  {
    circleValue = value;
    circle.gameObject.SetActiveRecursively(value);
    if(value)
    {
      circle.PlayAnim(0);
    }
    else
    {
      circle.StopAnim();
    }
  }
}
