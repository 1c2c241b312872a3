/*
 * A section tab for the multiplayer screen that raises the static WasCheckedEvent when checked and
 * moves itself last among its siblings so it draws on top.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerCheckButton: CheckButton
{
    public Text Label;
    public MultiplayerSections Section;
    public static event System.Action<MultiplayerCheckButton> WasCheckedEvent = (button) => { };

    protected override void DoOnCheck()
    {
        WasCheckedEvent(this);
    }

    public override void Check()
    {
        this.transform.SetAsLastSibling();
        base.Check();
    }

    public override void Uncheck()
    {
        base.Uncheck();
    }
}
