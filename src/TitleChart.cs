/*
 * Scene-wide header bar that shows a localized title and up to seven button hints: cancel, accept,
 * top, left, stick, LB and RB. Each setter copies category, term and parameters from a source
 * BasicLocalize into the bar's own and refreshes its text. Passing null hides both the icon and
 * the label of that hint. Show activates the root and plays the entry events. Hide only plays the
 * exit events and does not deactivate the root itself.
 */
using UnityEngine;
using TMPro;

public class TitleChart : SceneSingleton<TitleChart>
{
  [SerializeField]
  GameObject m_root;
  [SerializeField]
  Transform m_actionsIn;
  [SerializeField]
  Transform m_actionsOut;
  [SerializeField]
  BasicLocalize m_title;

  [SerializeField]
  GameObject m_cancelIcon;
  [SerializeField]
  GameObject m_acceptIcon;
  [SerializeField]
  GameObject m_topIcon;
  [SerializeField]
  GameObject m_leftIcon;
  [SerializeField]
  GameObject m_stickIcon;
  [SerializeField]
  GameObject m_LBIcon;
  [SerializeField]
  GameObject m_RBIcon;

  [SerializeField]
  BasicLocalize m_cancelText; 
  [SerializeField]
  BasicLocalize m_acceptText;
  [SerializeField]
  BasicLocalize m_topText;
  [SerializeField]
  BasicLocalize m_leftText; 
  [SerializeField]
  BasicLocalize m_stickText;
  [SerializeField]
  BasicLocalize m_LBText; 
  [SerializeField]
  BasicLocalize m_RBText;

  public void SetTitle(BasicLocalize title)
  {
    CopyBasicLocalize(m_title, title);
  }

  public void SetTitle(string title)
  {
    // Writes the TextMeshPro text directly and leaves the localization fields of m_title
    // unchanged.
    m_title.GetComponent<TextMeshProUGUI>().text = title;
  }

  public void SetCancel(BasicLocalize text)
  {
    SetButton(m_cancelIcon, m_cancelText, text);
  }

  public void SetAccept(BasicLocalize text)
  {
    SetButton(m_acceptIcon, m_acceptText, text);
  }

  public void SetTop(BasicLocalize text)
  {
    SetButton(m_topIcon, m_topText, text);
  }

  public void SetLeft(BasicLocalize text)
  {
    SetButton(m_leftIcon, m_leftText, text);
  }

  public void SetStick(BasicLocalize text)
  {
    SetButton(m_stickIcon, m_stickText, text);
  }
  public void SetRB(BasicLocalize text)
  {
    SetButton(m_RBIcon, m_RBText, text);
  }

  public void SetLB(BasicLocalize text)
  {
    SetButton(m_LBIcon, m_LBText, text);
  }

  private void SetButton(GameObject icon, BasicLocalize textDest, BasicLocalize textSource)
  {
    // A null source means the hint is absent, so its icon and label are hidden and nothing is
    // copied.
    bool isEnabled = textSource != null;
    icon.SetActive(isEnabled);
    textDest.gameObject.SetActive(isEnabled);

    if(isEnabled)
    {
      CopyBasicLocalize(textDest, textSource);
    }
  }

  private void CopyBasicLocalize(BasicLocalize textDest, BasicLocalize textSource)
  {
    textDest.m_sCategory = textSource.m_sCategory;
    textDest.m_sTerm = textSource.m_sTerm;
    textDest.m_params = textSource.m_params;
    textDest.UpdateText();
  }

  public void Show()
  {
    m_root.SetActive(true);
    HOCUtils.playEvents(m_actionsIn);
  }

  public void Hide()
  {
    HOCUtils.playEvents(m_actionsOut);
  }
}
