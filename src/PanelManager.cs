/*
 * Finds, opens and closes panels by type. Every call searches the scene anew, inactive objects
 * included, so a panel need not be registered anywhere first.
 */
using UnityEngine;

namespace Wooplex.Panels
{
    public static class PanelManager
    {
        public static T GetPanel<T>() where T : WooPanel
        {
            // Closed panels are inactive, so inactive objects are searched too.
            return Object.FindObjectOfType<T>(true);
        }

        public static T Open<T>() where T : WooPanel
        {
            T panel = GetPanel<T>();
            panel.Open();
            return panel;
        }

        public static void Close<T>() where T : WooPanel
        {
            GetPanel<T>().Close();
        }
    }
}
