/*
 * Generic base classes that tie a localization target to a Unity component. LocalizeTarget<T>
 * holds the component and stays valid while it is non-null, and LocalizeTargetDesc_Type<G,T>
 * accepts a Localize whose object has a T and builds a G wrapping it.
 */
using UnityEngine;

namespace I2.Loc
{
	public abstract class LocalizeTarget<T> : ILocalizeTarget where T : UnityEngine.Object
	{
		public T mTarget;
		public override bool IsValid(Localize cmp) { return mTarget != null; }
	}

	public abstract class LocalizeTargetDesc<T> : ILocalizeTargetDescriptor where T : ILocalizeTarget
	{
		public override System.Type GetTargetType() { return typeof(T); }
		public override ILocalizeTarget  CreateTarget( Localize cmp ) { return null; }

	}
	
	public class LocalizeTargetDesc_Type<G,T> : LocalizeTargetDesc<G> where T : Object           where G : LocalizeTarget<T>
	{
		public override bool CanLocalize( Localize cmp ) { return cmp.GetComponent<T>() != null; }
		public override ILocalizeTarget  CreateTarget( Localize cmp )
		{
			// If the component is absent, mTarget stays null and IsValid later reports false.
			var target = System.Activator.CreateInstance<G>();
			target.mTarget = cmp.GetComponent<T>();
			return target;
		}
	}
}
