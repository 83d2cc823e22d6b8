/*
 * A panel whose lifecycle methods are all empty, so it adds no behaviour to WooPanel.
 */
using UnityEngine;

public class SettingsPanel : Wooplex.Panels.WooPanel
{
    
    private void OnInit()
    {

    }

    private void OnOpen()
    {

    }

    private void OnOpenEnd()
    {

    }

    private void OnClose()
    {

    }

    private void OnCloseEnd()
    {

    }

    private void PanelUpdate()
    {

    }

}
