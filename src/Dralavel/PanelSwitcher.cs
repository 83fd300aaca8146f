using System.Collections.Generic;
using System.Linq;

namespace Dralavel
{
    /// <summary>
    /// Shows and hides the Panels under this object, found by their panelType.
    /// </summary>
    public class PanelSwitcher : SingletonMonoBehaviour<PanelSwitcher>
    {
        Dictionary<PanelType, Panel> panelDict;

        /// <summary>
        /// Gathered on first use, so callers in other objects' Awake find the panels too.
        /// </summary>
        Dictionary<PanelType, Panel> PanelDict =>
            panelDict ??= GetComponentsInChildren<Panel>(true).ToDictionary(panel => panel.panelType);

        public Panel GetPanel(PanelType type)
        {
            return PanelDict[type];
        }

        public T GetPanel<T>(PanelType type) where T : Panel
        {
            return (T)GetPanel(type);
        }

        public void ShowEvent(PanelType type)
        {
            GetPanel(type).Activate();
        }

        public void HideEvent(PanelType type)
        {
            GetPanel(type).Deactivate();
        }

        /// <summary>
        /// Hides every other panel, then shows this one.
        /// </summary>
        public void SwitchEvent(PanelType type)
        {
            foreach (var panel in PanelDict.Values.Where(panel => panel.panelType != type))
            {
                panel.Deactivate();
            }
            ShowEvent(type);
        }

        public void AddParts(PanelType type, uGUIParts parts)
        {
            GetPanel(type).AddParts(parts);
        }
    }
}
