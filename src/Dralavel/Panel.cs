/*
 * Base for full-screen UI panels. It collects its child UI parts in Awake and activates or
 * deactivates them together with an optional background Image. Every panel starts deactivated from
 * Start. Show, Hide and Switch do not toggle the panel directly; they pass panelType to
 * PanelSwitcher.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Dralavel {
    /// <summary>
    /// 画面の最上位
    /// </summary>
    public class Panel : MonoBehaviour {
		#region Variable
		protected List<uGUIParts> partsList;// 部品リスト
		protected Image background;
		[SerializeField] public PanelType panelType;
		#endregion
		#region Property
		public bool IsActive {
			get; protected set;
		}
		#endregion
		#region MonoBehaviour
		protected virtual void Awake () {
			background = GetComponent<Image> ();
			// GetComponentsInChildren skips inactive objects, so parts that are inactive at Awake,
			// or created later, must be added with AddParts.
			partsList = GetComponentsInChildren<uGUIParts>().ToList();
		}
		protected virtual void Start () {
            Deactivate ();
		}
        #endregion
        #region Public
		public virtual void Activate () {
			if (background != null) {
				background.enabled = true;
			}
			IsActive = true;
			partsList.ForEach (parts => parts.Activate ());
		}
		public virtual void Deactivate () {
			if (background != null) {
				background.enabled = false;
			}
			IsActive = false;
			// The active parts are copied to a list before each one is deactivated.
			var active = partsList.Where (parts => parts.IsActive).ToList ();
			active.ForEach (parts => parts.Deactivate ());
		}
		public void AddParts (uGUIParts newParts) {
			partsList.Add(newParts);
			newParts.SetParent(transform);
		}

		public void Hide(){
			PanelSwitcher.Instance.HideEvent (panelType);
		}
		public void Show(){
			PanelSwitcher.Instance.ShowEvent (panelType);
		}
		public void Switch(){
			PanelSwitcher.Instance.SwitchEvent (panelType);
		}
		#endregion
	}
}
