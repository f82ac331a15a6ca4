/*
 * Plays animated banners (ready, go, checkpoint, lose, win and random cheers) one at a time, each
 * held frozen until played. Ready, go and checkpoint banners are queued from death-type events,
 * and the PlayQueue coroutine started in Start shows them in order. Lose, win and random cheers go
 * straight to PlayShout. PlayShout holds playingShout while its animation runs, then fires the
 * banner's follow-up: go raises a Start event, while lose and win leave a frozen copy and load
 * their menu scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CShout : MonoBehaviour
{
    [SerializeField]
    public GameObject[] shouts;

    [SerializeField]
    public GameObject goObject;

    [SerializeField]
    public GameObject readyObject;

    [SerializeField]
    public GameObject checkpointObject;

    [SerializeField]
    public GameObject looseObject;

    [SerializeField]
    public GameObject winObject;

    /// <summary>
    /// Kept so LoadWinMenu can clear loadMenu on the same event object once the win menu has
    /// loaded.
    /// </summary>
    EVTLevelComplete store;

    /// <summary>
    /// Created in Start. Its head stays in place while it plays and is removed by PlayQueue
    /// afterwards.
    /// </summary>
    List<GameObject> shoutsQueue;

    bool playingShout = false;

    /// <summary>
    /// Stops a second PlayQueue from running alongside the first.
    /// </summary>
    bool playingQueue = false;

    void OnEnable()
    {
        Events.instance.AddListener<EVTShout>(MakeShout);
        Events.instance.AddListener<EVTDie>(CheckPoint);
        Events.instance.AddListener<EVTLevelComplete>(ProceedLevelComplete);
        Events.instance.AddListener<EVTRestart>(Reset);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EVTShout>(MakeShout);
        Events.instance.RemoveListener<EVTDie>(CheckPoint);
        Events.instance.RemoveListener<EVTLevelComplete>(ProceedLevelComplete);
        Events.instance.RemoveListener<EVTRestart>(Reset);
    }

    void Reset(EVTRestart e)
    {
        // Clears pending banners, including the one at the head, so PlayQueue skips its RemoveAt
        // when it finds the list empty.
        shoutsQueue.Clear();
    }

    void ProceedLevelComplete(EVTLevelComplete e)
    {
        if (e.loadMenu)
        {
            // The win banner skips the queue; PlayShout starts it once the shout playing ends.
            PrepareToPLay(winObject, Camera.main.transform, new Vector3(0f, 2.3f, 0f));

            StartCoroutine(PlayShout(winObject.GetComponent<Animator>()));

            store = e;
        }
    }

    void DisableAllShouts()
    {
        for (int i = 0; i < shouts.Length; i++)
        {
            shouts[i].SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        goObject.SetActive(false);
        readyObject.SetActive(false);
        checkpointObject.SetActive(false);
        looseObject.SetActive(false);
        winObject.SetActive(false);

        DisableAllShouts();

        shoutsQueue = new List<GameObject>();

        StartCoroutine(PlayQueue());
    }

    void CheckPoint(EVTDie e)
    {
        switch (e.dieType)
        {
            case (DieType.CheckPoint):
                {
                    // At most one checkpoint banner waits in the queue at a time.
                    if (!shoutsQueue.Contains(checkpointObject) || shoutsQueue.Count == 0)
                    {
                        shoutsQueue.Add(checkpointObject);
                    }

                    break;
                }

            case (DieType.InitialShout):
                {
                    // Ready then go; when go finishes, PlayShout raises the Start event.
                    shoutsQueue.Add(readyObject);
                    shoutsQueue.Add(goObject);
                    break;
                }
        }
    }

    /// <summary>
    /// Hides the cheers and reparents the banner. It sets the banner's local position unless an
    /// enabled SCPlaceRelativeToCamera is on it, then activates it with animator speed 0 so it
    /// stays still until PlayShout sets speed 1.
    /// </summary>
    void PrepareToPLay(GameObject _object, Transform _parent, Vector3 _position)
    {
        DisableAllShouts();

        _object.transform.parent = _parent;

        if (_object.GetComponent<SCPlaceRelativeToCamera>() == null)
        {
            _object.transform.localPosition = _position;
        }

        else if (!_object.GetComponent<SCPlaceRelativeToCamera>().enabled)
        {
            _object.transform.localPosition = _position;
        }

        _object.GetComponent<Animator>().speed = 0f;
        _object.SetActive(true);
    }

    void MakeShout(EVTShout e)
    {
        switch (e.shoutType)
        {
            case (ShoutType.Die):
                {
                    PrepareToPLay(looseObject, Camera.main.transform, Vector3.zero);

                    StartCoroutine(PlayShout(looseObject.GetComponent<Animator>()));
                    break;
                }

            case (ShoutType.STRandom):
                {
                    // Random.Range over 0..Length-1 is then rounded. With 3 cheers, values below
                    // 0.5 give 0, values from 0.5 to 1.5 give 1 and values above 1.5 give 2, so
                    // the end cheers come up half as often as the middle one.
                    int rnd = Mathf.RoundToInt(Random.Range(0f, shouts.Length - 1f));
                    PrepareToPLay(shouts[rnd], this.gameObject.transform, Vector3.zero);

                    StartCoroutine(PlayShout(shouts[rnd].GetComponent<Animator>()));

                    break;
                }

            case (ShoutType.STNone):
                {
                    break;
                }
        }
    }

    IEnumerator PlayQueue()
    {
        if (playingQueue)
            yield break;

        playingQueue = true;

        while (this.enabled)
        {
            while (playingShout)
            {
                yield return new WaitForEndOfFrame();
            }
            
            if (shoutsQueue.Count != 0)
            {
                Transform parentTransform = null;

                // Ready and go follow the camera; other queued banners are placed under this
                // object.
                if (shoutsQueue[0].Equals(goObject) || shoutsQueue[0].Equals(readyObject))
                {
                    parentTransform = Camera.main.transform;
                }

                else
                {
                    parentTransform = this.gameObject.transform;
                }

                PrepareToPLay(shoutsQueue[0], parentTransform, Vector3.zero);
                // One frame passes between activating the banner and starting its animation.
                yield return new WaitForEndOfFrame();

                StartCoroutine(PlayShout(shoutsQueue[0].GetComponent<Animator>()));
            }

            while (playingShout)
            {
                yield return new WaitForEndOfFrame();
            }

            if (shoutsQueue.Count != 0)
                shoutsQueue.RemoveAt(0);


            yield return new WaitForEndOfFrame();
        }

        playingQueue = false;

        yield return null;
    }

    IEnumerator PlayShout(Animator _animator)
    {
        // Only one shout plays at a time: a random cheer asked for meanwhile is dropped, any other
        // shout waits for the one playing to end.
        while (playingShout)
        {
            if (System.Array.IndexOf(shouts, _animator.gameObject) >= 0)
                yield break;
            yield return null;
        }

        playingShout = true;

        _animator.speed = 1f;

        
        float timePass = 0f;

        // Playback ends at 98% of the current state's normalized time or after 2 seconds of frame
        // time, whichever comes first. Zeroing the rotation each frame keeps the banner level
        // under a rotating parent.
        while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.98f)
        {
            timePass += Time.deltaTime;
            _animator.gameObject.transform.eulerAngles = Vector3.zero;

            if(timePass > 2f)
            {
                break;
            }

            yield return null;
        }

        _animator.speed = 0f;

        if (_animator.gameObject.Equals(goObject))
        {
            Events.instance.Raise(new EVTDie(DieType.Start));
        }

        if (_animator.gameObject.Equals(looseObject))
        {
            // The copy jumps to 99% of its clip and is frozen, tagged and named, so it stays on
            // screen as a still banner while the lose menu scene loads.
            GameObject loose = Instantiate(looseObject, looseObject.transform.position, Quaternion.identity) as GameObject;
            loose.SetActive(true);
            loose.tag = "LooseMenuObjects";

            loose.name = "!!!LooseMenuBanner";

            loose.GetComponent<Animator>().Play("loose", -1, 0.99f);
            loose.GetComponent<Animator>().speed = 0f;

            Events.instance.Raise(new EVTLoadLevel("loose_menu", true));
        }

        if (_animator.gameObject.Equals(winObject))
        {
            GameObject loose = Instantiate(winObject, winObject.transform.position, Quaternion.identity) as GameObject;
            loose.SetActive(true);
            loose.tag = "WinMenuObjects";

            loose.name = "!!!WinMenuBanner";

            loose.GetComponent<Animator>().Play("win", -1, 0.99f);
            loose.GetComponent<Animator>().speed = 0f;

            StartCoroutine(LoadWinMenu());
        }

        // The original is hidden, and playingShout is released only one frame later, after all
        // cheers are hidden too.
        _animator.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();

        DisableAllShouts();

        playingShout = false;

        yield return null;
    }

    IEnumerator LoadWinMenu()
    {
        Events.instance.Raise(new EVTLoadLevel("win_menu", true));

        // Waits for the load to finish before clearing loadMenu.
        while (Application.isLoadingLevel)
            yield return null;

        store.loadMenu = false;

        yield return null;
    }
}
