/*
 * Tests check that GameEvent and ArrayList assets reach the components wired to them. The two
 * private builders create a listener inside EngineHost.Build, hand it the event or list, attach a
 * counting response and return it. The tests then raise the asset and compare the counters against
 * exact values. The later tests cover lifecycle: disabling or re-enabling a listener, and
 * destroying components and then calling EngineHost.Step so that they leave the event or list.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SharedEventsTests : EngineTest
{
    private static GameEventListener Listener(GameEvent gameEvent, UnityAction response)
    {
        GameEventListener listener = null;
        // The listener is created and wired in one Build call, so the component it returns already
        // holds its event and its response.
        EngineHost.Build(() =>
        {
            listener = new GameObject("Listener").AddComponent<GameEventListener>();
            Set(listener, "gameEvent", gameEvent);
            Get<UnityEvent>(listener, "unityEvent").AddListener(response);
        });
        return listener;
    }

    private static ArrayListener ArrayListener(ArrayList arrayList, UnityAction response)
    {
        ArrayListener listener = null;
        EngineHost.Build(() =>
        {
            listener = new GameObject("ArrayListener").AddComponent<ArrayListener>();
            Set(listener, "arrayList", arrayList);
            Get<UnityEvent>(listener, "unityEvents").AddListener(response);
        });
        return listener;
    }

    [Fact]
    public void SharedEvents()
    {
        GameEvent gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        int raised = 0;
        // The returned listener is not kept here; the test only needs the counter.
        Listener(gameEvent, () => raised++);
        gameEvent.Invoke();
        Assert.Equal(1, raised);

        ArrayList arrayList = ScriptableObject.CreateInstance<ArrayList>();
        int responded = 0;
        ArrayListener(arrayList, () => responded++);
        AddObjectArray member = null;
        EngineHost.Build(() =>
        {
            member = new GameObject("Member").AddComponent<AddObjectArray>();
            Set(member, "arrayList", arrayList);
        });
        // One Invoke on the list should give exactly one response, and the member wired above
        // should already be in objectList.
        arrayList.Invoke();
        Assert.Equal(1, responded);
        Assert.Contains(member.gameObject, arrayList.objectList);
    }

    [Fact]
    public void GameEventListenerRespondsWhileDisabledAndLeavesWhenDestroyed()
    {
        GameEvent gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        int raised = 0;
        GameEventListener listener = Listener(gameEvent, () => raised++);
        // Disabling does not unsubscribe, so the event still reaches the response and raised goes
        // from 0 to 1.
        listener.enabled = false;
        gameEvent.Invoke();
        Assert.Equal(1, raised);

        Object.Destroy(listener.gameObject);
        // The destroy only takes effect after the host steps, so the next Invoke must leave raised
        // at 1.
        EngineHost.Step();
        gameEvent.Invoke();
        Assert.Equal(1, raised);
    }

    [Fact]
    public void ArrayListenerRegistersOnceAcrossReEnablesAndLeavesWhenDestroyed()
    {
        ArrayList arrayList = ScriptableObject.CreateInstance<ArrayList>();
        int responded = 0;
        ArrayListener listener = ArrayListener(arrayList, () => responded++);
        listener.enabled = false;
        // A disable and re-enable must not register the listener twice, so one Invoke gives 1 and
        // not 2.
        listener.enabled = true;
        arrayList.Invoke();
        Assert.Equal(1, responded);

        Object.Destroy(listener.gameObject);
        EngineHost.Step();
        arrayList.Invoke();
        Assert.Equal(1, responded);
    }

    [Fact]
    public void AddObjectArrayLeavesTheListWhenDestroyedAndNeedsNoList()
    {
        ArrayList arrayList = ScriptableObject.CreateInstance<ArrayList>();
        AddObjectArray member = null, loose = null;
        EngineHost.Build(() =>
        {
            member = new GameObject("Member").AddComponent<AddObjectArray>();
            Set(member, "arrayList", arrayList);
            // This component gets no list, so destroying it must not log an exception.
            loose = new GameObject("Loose").AddComponent<AddObjectArray>();
        });
        GameObject go = member.gameObject;
        Object.Destroy(go);
        Object.Destroy(loose.gameObject);
        EngineHost.Step();
        Assert.DoesNotContain(go, arrayList.objectList);
        // The list is empty, so the member was removed and the loose component never joined.
        Assert.Empty(arrayList.objectList);
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Exception"));
    }
}
