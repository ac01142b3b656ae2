// Stand-in for the I2 Localization core (I2.Loc.ILocalizeTarget, eTermType, the Unity UI Text
// target) that the game's own I2/Loc files (LocalizeTarget<T>, descriptors, the TextMeshPro target)
// build on. The descriptor classes live in the game, so targets are registered here by name,
// component type and descriptor, and the descriptor's CreateTarget(Localize) is called by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace I2.Loc
{
    public enum eTermType { Text, Font }

    public abstract class ILocalizeTarget
    {
        private class Registration
        {
            public string Name;
            public Type ComponentType;
            public Func<Localize, ILocalizeTarget> Create;
        }

        private static readonly List<Registration> registrations = new List<Registration>();

        public abstract bool IsValid(Localize cmp);
        public abstract eTermType GetPrimaryTermType(Localize cmp);
        public abstract eTermType GetSecondaryTermType(Localize cmp);
        public abstract bool CanUseSecondaryTerm();
        public abstract bool AllowMainTermToBeRTL();
        public abstract bool AllowSecondTermToBeRTL();
        public abstract void GetFinalTerms(Localize cmp, string Main, string Secondary, out string primaryTerm, out string secondaryTerm);
        public abstract void DoLocalize(Localize cmp, string mainTranslation, string secondaryTranslation);

        /// <summary>
        /// Registers the target that localizes components of componentType, once per name: a later
        /// registration under the same name replaces the first only when replace is true.
        /// descriptor is the game's ILocalizeTargetDescriptor; its CreateTarget(Localize) builds the target.
        /// </summary>
        protected static void registerTargetOnce(string name, Type componentType, object descriptor, bool replace)
        {
            var create = descriptor.GetType().GetMethod("CreateTarget", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(Localize) }, null);
            Register(name, componentType, cmp => (ILocalizeTarget)create.Invoke(descriptor, new object[] { cmp }), replace);
        }

        internal static void Register(string name, Type componentType, Func<Localize, ILocalizeTarget> create, bool replace)
        {
            lock (registrations)
            {
                var index = registrations.FindIndex(r => r.Name == name);
                if (index >= 0 && !replace)
                {
                    return;
                }
                var registration = new Registration { Name = name, ComponentType = componentType, Create = create };
                if (index >= 0) registrations[index] = registration;
                else registrations.Add(registration);
            }
        }

        /// <summary>The target for the first registered component type found on cmp's object, or null.</summary>
        internal static ILocalizeTarget CreateFor(Localize cmp)
        {
            Registration[] all;
            lock (registrations) { all = registrations.ToArray(); }
            foreach (var registration in all)
            {
                if (cmp.GetComponent(registration.ComponentType) != null)
                {
                    var target = registration.Create(cmp);
                    if (target != null && target.IsValid(cmp))
                    {
                        return target;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>I2's target for UnityEngine.UI.Text: the main term's translation becomes the text.</summary>
    public class LocalizeTarget_UnityUI_Text : ILocalizeTarget
    {
        public UnityEngine.UI.Text mTarget;

        public override bool IsValid(Localize cmp) => mTarget != null;
        public override eTermType GetPrimaryTermType(Localize cmp) => eTermType.Text;
        public override eTermType GetSecondaryTermType(Localize cmp) => eTermType.Font;
        public override bool CanUseSecondaryTerm() => false;
        public override bool AllowMainTermToBeRTL() => true;
        public override bool AllowSecondTermToBeRTL() => false;

        public override void GetFinalTerms(Localize cmp, string Main, string Secondary, out string primaryTerm, out string secondaryTerm)
        {
            primaryTerm = Main;
            secondaryTerm = null;
        }

        public override void DoLocalize(Localize cmp, string mainTranslation, string secondaryTranslation)
        {
            if (mainTranslation != null)
            {
                mTarget.text = mainTranslation;
            }
        }

        internal static void AutoRegister()
        {
            Register("Text", typeof(UnityEngine.UI.Text),
                cmp => new LocalizeTarget_UnityUI_Text { mTarget = cmp.GetComponent<UnityEngine.UI.Text>() }, false);
        }
    }
}
