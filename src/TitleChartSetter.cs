/*
 * Holds a title and button-hint texts for the header bar as a timed event that also runs in edit
 * mode. OnEnable calls play, whose body is empty here.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class TitleChartSetter : TimedEvent
{
  public bool m_show = true;
  public BasicLocalize m_title;
  public BasicLocalize m_cancel;
  public BasicLocalize m_accept;
  public BasicLocalize m_left;
  public BasicLocalize m_top;
  public BasicLocalize m_stick;
  public BasicLocalize m_LB;
  public BasicLocalize m_RB;

  public override void play()
  {
  }

  public void OnEnable()
  {
    play();
  }
}
