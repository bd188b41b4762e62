using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placed in the scene. Coroutines queued from any thread start on the main thread in its next Update.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher instance;
    private readonly Queue<IEnumerator> executionQueue = new Queue<IEnumerator>();

    public static UnityMainThreadDispatcher Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        IEnumerator[] actions;
        // Started outside the lock: a coroutine may take a lock that a socket thread holds while
        // it enqueues.
        lock (executionQueue)
        {
            actions = executionQueue.ToArray();
            executionQueue.Clear();
        }
        foreach (IEnumerator action in actions)
        {
            StartCoroutine(action);
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (executionQueue)
        {
            executionQueue.Enqueue(action);
        }
    }
}
