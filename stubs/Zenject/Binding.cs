// Replacement for Zenject's fluent binding API (Bind<T>()...AsSingle().NonLazy()).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    internal enum Scope
    {
        Transient,
        Cached,
        Single
    }

    internal class Binding
    {
        public DiContainer Owner;
        public Type[] Contracts;
        public Type Concrete;
        public object Id;
        public Scope Scope;
        public Func<InjectContext, object> Method; // null: a new Concrete through its constructor
        public Func<InjectContext, bool> Condition;
        public bool NonLazy;
        public object[] Args;
        public bool HasValue;
        public object Value;
        public bool Creating;

        public bool Matches(InjectContext context)
        {
            return Equals(Id, context.Identifier) && (Condition == null || Condition(context));
        }
    }

    /// <summary>
    /// Each method returns this same builder and only sets a field, so the calls can come in any
    /// order and a repeated call overwrites the earlier value; Zenject's binder types allow only
    /// certain orders.
    /// </summary>
    public class BindBuilder<TContract>
    {
        internal readonly Binding B;

        internal BindBuilder(Binding binding)
        {
            B = binding;
        }

        public BindBuilder<TContract> WithId(object id) { B.Id = id; return this; }

        public BindBuilder<TContract> To<TConcrete>() where TConcrete : TContract { B.Concrete = typeof(TConcrete); return this; }

        public BindBuilder<TContract> FromInstance(TContract instance) { B.Method = c => instance; return this; }

        public BindBuilder<TContract> FromMethod(Func<InjectContext, TContract> method) { B.Method = c => method(c); return this; }

        public BindBuilder<TContract> FromComponentInHierarchy() { B.Method = c => B.Owner.FindInHierarchy(B.Concrete); return this; }

        public BindBuilder<TContract> FromComponentInNewPrefab(Object prefab)
        {
            B.Method = c =>
            {
                if (prefab == null)
                    throw new ZenjectException($"FromComponentInNewPrefab of {B.Concrete.Name}: the prefab is null");
                var component = B.Owner.InstantiatePrefab(prefab).GetComponentInChildren(B.Concrete, true);
                if (component == null)
                    throw new ZenjectException($"FromComponentInNewPrefab: no {B.Concrete.Name} in prefab '{prefab.name}'");
                return component;
            };
            return this;
        }

        public BindBuilder<TContract> FromFactory<TFactory>() where TFactory : IFactory<TContract>
        {
            B.Method = c => ((IFactory<TContract>)B.Owner.Instantiate(typeof(TFactory), B.Args)).Create();
            return this;
        }

        public BindBuilder<TContract> AsSingle() { B.Scope = Scope.Single; return this; }

        public BindBuilder<TContract> AsCached() { B.Scope = Scope.Cached; return this; }

        public BindBuilder<TContract> NonLazy() { B.NonLazy = true; return this; }

        public BindBuilder<TContract> WithArguments(params object[] args) { B.Args = args; return this; }

        public BindBuilder<TContract> WhenInjectedInto<T>()
        {
            B.Condition = c => c.ObjectType != null && typeof(T).IsAssignableFrom(c.ObjectType);
            return this;
        }
    }
}
