// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions: binding overrides saved to and loaded from JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        class OverrideEntry
        {
            public string action { get; set; }
            public string id { get; set; }
            public string path { get; set; }
            public string interactions { get; set; }
            public string processors { get; set; }
        }

        class OverrideList
        {
            public List<OverrideEntry> bindings { get; set; } = new List<OverrideEntry>();
        }

        static string ActionPath(InputAction a) => a.actionMap != null ? $"{a.actionMap.name}/{a.name}" : a.name;

        public static string SaveBindingOverridesAsJson(this IInputActionCollection2 actions)
        {
            var list = new OverrideList();
            foreach (var a in actions)
                foreach (var b in a.bindingList)
                    if (b.hasOverrides)
                        list.bindings.Add(new OverrideEntry { action = ActionPath(a), id = b.id.ToString(), path = b.overridePath ?? "", interactions = b.overrideInteractions ?? "", processors = b.overrideProcessors ?? "" });
            return JsonSerializer.Serialize(list, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static void LoadBindingOverridesFromJson(this IInputActionCollection2 actions, string json, bool removeExisting = true)
        {
            if (removeExisting) actions.RemoveAllBindingOverrides();
            if (string.IsNullOrEmpty(json)) return;
            var list = JsonSerializer.Deserialize<OverrideList>(json);
            foreach (var entry in list?.bindings ?? new List<OverrideEntry>())
                foreach (var a in actions)
                    for (int i = 0; i < a.bindingList.Count; i++)
                    {
                        var b = a.bindingList[i];
                        bool match = Guid.TryParse(entry.id, out var id) && id != Guid.Empty ? b.id == id : entry.action == ActionPath(a);
                        if (!match) continue;
                        b.overridePath = entry.path;
                        b.overrideInteractions = string.IsNullOrEmpty(entry.interactions) ? null : entry.interactions;
                        b.overrideProcessors = string.IsNullOrEmpty(entry.processors) ? null : entry.processors;
                        a.bindingList[i] = b;
                    }
        }

        public static void RemoveAllBindingOverrides(this IInputActionCollection2 actions)
        {
            foreach (var a in actions) a.RemoveAllBindingOverrides();
        }

        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (int i = 0; i < action.bindingList.Count; i++)
            {
                var b = action.bindingList[i];
                b.overridePath = null; b.overrideInteractions = null; b.overrideProcessors = null;
                action.bindingList[i] = b;
            }
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            var b = action.bindingList[bindingIndex];
            b.overridePath = path;
            action.bindingList[bindingIndex] = b;
        }
    }
}
