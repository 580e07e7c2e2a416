// Stand-in for TextMesh Pro's TMP_Dropdown: options, value and caption kept; Show builds a plain "Dropdown List" of option toggles, Hide removes it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        int m_Value;
        GameObject m_List;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public TMP_Text captionText { get; set; }

        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        // As in the engine: a value equal to the current one, or any value while there are no
        // options, is ignored; anything else is clamped to the options and reported.
        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || options.Count == 0) return;
            // The lower bound is always 0 here. TMP_Dropdown allows -1 when a placeholder is
            // assigned.
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        void Start() => RefreshShownValue();

        public void RefreshShownValue()
        {
            if (captionText == null) return;
            var data = options.Count > 0 && m_Value >= 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            captionText.text = data?.text ?? "";
        }
        public void AddOptions(List<string> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_List != null) return;
            // No blocker is created here, so a click outside the open list does not close it.
            // TMP_Dropdown closes the list when its blocker is clicked.
            m_List = new GameObject("Dropdown List", typeof(ScrollRect));
            m_List.transform.SetParent(transform, false);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(m_List.transform, false);
            m_List.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            for (int i = 0; i < options.Count; i++)
            {
                var item = new GameObject($"Item {i}: {options[i].text}", typeof(Toggle));
                item.transform.SetParent(content.transform, false);
                var label = new GameObject("Item Label", typeof(TextMeshProUGUI));
                label.transform.SetParent(item.transform, false);
                label.GetComponent<TextMeshProUGUI>().text = options[i].text ?? "";
                var toggle = item.GetComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                toggle.onValueChanged.AddListener(_ => { value = index; Hide(); });
            }
        }

        public void Hide()
        {
            if (m_List == null) return;
            // The list is destroyed at once here. TMP_Dropdown fades the list out and destroys it
            // after the fade.
            Destroy(m_List);
            m_List = null;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }
}
