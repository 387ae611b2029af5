/*
 * Keeps one lazily made instance per type in a process-wide locator: the first GetService<T>
 * builds T with its parameterless constructor, and later calls for T return that same object.
 */
using System;
using System.Collections.Generic;

namespace KunstStoff.ServiceLoader {

  public class ServiceLocator {

    private static ServiceLocator instance = new ServiceLocator();
    private Dictionary<Type, object> services = new Dictionary<Type, object>();

    public static ServiceLocator Instance {
      get { return instance; }
    }

    public T GetService<T>() where T : new() {
      object service;
      if (!services.TryGetValue(typeof(T), out service)) {
        service = new T();
        services[typeof(T)] = service;
      }
      return (T)service;
    }
  }
}
