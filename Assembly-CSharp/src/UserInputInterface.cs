using System;
using System.Collections.Generic;
using System.Reflection;
using Engine.Input;
using Engine.Input.Devices.Generic;
using UnityEngine;

/// <summary>
/// One user's input: the devices it is read from and the contexts declared on it, one per type.
/// </summary>
public class UserInputInterface : MonoBehaviour, InputDeviceProvider
{
    private readonly object[] _devices = { InputDevices.Keyboard, new DummyGenericGamepad() };

    private readonly Dictionary<Type, InputContext> _contexts = new Dictionary<Type, InputContext>();

    /// <summary>
    /// Makes the context the one <see cref="Context{T}"/> returns for its type, replacing any
    /// declared before.
    /// </summary>
    public void DeclareContext(InputContext context)
    {
        _contexts[context.GetType()] = context;
    }

    /// <summary>
    /// The declared context of type T; on first use one is created with the constructor T has,
    /// (), (InputDeviceProvider) or (InputDeviceProvider, CriteriaPredicate) with a criterion
    /// that always holds, and declared.
    /// </summary>
    public T Context<T>() where T : InputContext
    {
        InputContext context;
        if (!_contexts.TryGetValue(typeof(T), out context))
        {
            context = CreateContext(typeof(T));
            DeclareContext(context);
        }
        return (T)context;
    }

    /// <summary>
    /// The first device of this user that is a T, or the default when there is none.
    /// </summary>
    public T Device<T>()
    {
        foreach (object device in _devices)
        {
            if (device is T)
            {
                return (T)device;
            }
        }
        return default(T);
    }

    private InputContext CreateContext(Type type)
    {
        Engine.Input.Context.CriteriaPredicate always = () => true;
        Type[][] signatures =
        {
            new[] { typeof(InputDeviceProvider), typeof(Engine.Input.Context.CriteriaPredicate) },
            new[] { typeof(InputDeviceProvider) },
            Type.EmptyTypes,
        };
        object[][] arguments =
        {
            new object[] { this, always },
            new object[] { this },
            new object[0],
        };
        for (int i = 0; i < signatures.Length; i++)
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, signatures[i], null);
            if (constructor != null)
            {
                return (InputContext)constructor.Invoke(arguments[i]);
            }
        }
        throw new MissingMethodException(type.Name + " has no constructor taking (), (InputDeviceProvider) or (InputDeviceProvider, CriteriaPredicate).");
    }
}
