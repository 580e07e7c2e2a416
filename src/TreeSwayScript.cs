/*
 * Sways the registered trees by rewriting their rotation every updateRate frames, in an endless
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreeData
{
    public Transform transform;
    public Vector3 baseEulerAngles;
    public float randomFactor = 1;

    public TreeData(Transform transform, Vector3 baseEulerAngles)
    {
        this.transform = transform;
        this.baseEulerAngles = baseEulerAngles;
    }
}

public class TreeSwayScript : MonoBehaviour
{
    public List<TreeData> trees = new List<TreeData>();
    [SerializeField] private float swayAmount;
    [SerializeField] private float swaySpeed;
    [SerializeField] private float swayRandomFactor;

    [SerializeField] private float effectRange;

    [SerializeField][Min(1)] private int updateRate;

    void Start()
    {
        StartCoroutine(Sway());
    }

    /// <summary>
    /// randomFactor is re-rolled only here, between 1 and 1 + swayRandomFactor, and only for trees
    /// already in the list. Entries added at runtime keep 1.
    /// </summary>
    void OnValidate()
    {
        foreach (var item in trees)
        {
            item.randomFactor = Random.Range(1f, 1f + swayRandomFactor);
        }
    }

    IEnumerator Sway()
    {
        while (true)
        {
            for (int i = 0; i < updateRate; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            foreach (TreeData tree in trees)
            {
                // Adds the same offset to all three axes: |sin(time * (swaySpeed - r/2) * r /
                // swayAmount)| * swayAmount, which stays between 0 and swayAmount degrees. With r
                // 1, swaySpeed 2 and swayAmount 10, the sine's argument advances 0.15 radians per
                // second.
                tree.transform.eulerAngles = tree.baseEulerAngles + Vector3.one * Mathf.Abs(Mathf.Sin(Time.time * (swaySpeed - (tree.randomFactor / 2)) * tree.randomFactor / swayAmount)) * swayAmount;
            }

        }
    }
}
