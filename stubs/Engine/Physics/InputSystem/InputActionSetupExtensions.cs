// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions: bindings and 2D-vector composites added to an action in code.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction a) { action = a; }

            // A part of the composite ("Up", "Down", "Left", "Right") bound to a control path.
            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                Add(action, new InputBinding(binding, action.name, groups, processors, null, name) { isPartOfComposite = true });
                return this;
            }
        }

        public static void AddBinding(this InputAction action, string path, string interactions = null, string processors = null, string groups = null)
            => Add(action, new InputBinding(path, action.name, groups, processors, interactions));

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite, string interactions = null, string processors = null)
        {
            Add(action, new InputBinding(composite, action.name, null, processors, interactions, composite) { isComposite = true });
            return new CompositeSyntax(action);
        }

        // The id comes from the action and the binding's place, so binding overrides saved as JSON by one instance
        // load into a new one, as the fixed ids of a generated input class do.
        static void Add(InputAction action, InputBinding binding)
        {
            string key = $"{action.actionMap?.name}/{action.name}/{action.bindingList.Count}";
            binding.id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(key)));
            action.bindingList.Add(binding);
        }
    }
}
