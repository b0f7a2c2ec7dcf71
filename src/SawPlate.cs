/*
 * One saw plate of DPlateing: turns at AddJourney and carries teethNum teeth on its radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class SawPlate : MonoBehaviour
{
    public float radio = 0.9f;
    public bool isRight;
    public float AddJourney = 0.1f;
    public Transform _mBlackPlace;
    public Transform TrackObj;

    private Transform _teethRoot;
    private readonly List<SpriteRenderer> _teeth = new List<SpriteRenderer>();
    private int _teethCount;
    private float _turnSpeed;
    private float _angle;

    private void Awake()
    {
        // A plate whose name ends in R counts as the right plate.
        isRight = name.EndsWith("R");
        _mBlackPlace = transform.Find("BlackPlace");
        TrackObj = transform.Find("Track");
        _teethRoot = transform.Find("Teeth");
        // The turn speed comes from AddJourney before the first Update.
        OnSpeedChange();
    }

    private void Update()
    {
        // Right plates add to the angle and the others subtract, so a pair turns opposite ways;
        // scaling by deltaTime makes the rate per second rather than per frame.
        _angle += (isRight ? _turnSpeed : -_turnSpeed) * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(0f, 0f, _angle);
    }

    /// <summary>
    /// Degrees per second from AddJourney, the turns per second divided by ten.
    /// </summary>
    public void OnSpeedChange()
    {
        // An AddJourney of 0.1 gives 360 degrees a second, which is one full turn.
        _turnSpeed = AddJourney * 3600f;
    }

    public void OnSawPlateRadioChange()
    {
        // With zero teeth the loop is skipped, so there is no division by zero.
        for (int i = 0; i < _teethCount; i++)
        {
            // Teeth sit evenly on a circle of radius radio, so 8 teeth are 45 degrees apart. The
            // minus 90 turns each tooth's local up to point along its radius.
            float angle = 360f * i / _teethCount;
            float rad = angle * Mathf.PI / 180f;
            _teeth[i].transform.localPosition = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * radio;
            _teeth[i].transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);
        }
    }

    public void SetTriangNumb(int num)
    {
        GameObject toothPrefab = Resources.Load<GameObject>("Prefabs/Triangle");
        // Teeth are only ever added, never destroyed: going from 12 to 8 hides the last 4 and
        // keeps them for reuse.
        while (_teeth.Count < num)
        {
            GameObject tooth = Instantiate(toothPrefab, _teethRoot);
            tooth.name = "Triangle" + _teeth.Count;
            _teeth.Add(tooth.GetComponent<SpriteRenderer>());
        }
        for (int i = 0; i < _teeth.Count; i++)
        {
            _teeth[i].gameObject.SetActive(i < num);
        }
        _teethCount = num;
        // Positions are redone because the spacing depends on the count.
        OnSawPlateRadioChange();
    }

    public void SetTrianglocalScale(float size)
    {
        // Scale, alpha and colour are applied to every tooth, hidden ones included.
        for (int i = 0; i < _teeth.Count; i++)
        {
            _teeth[i].transform.localScale = Vector3.one * size;
        }
    }

    public void SetTrianglocalColorAlpha(float alpha)
    {
        for (int i = 0; i < _teeth.Count; i++)
        {
            _teeth[i].color = new Color(1f, 1f, 1f, alpha);
        }
    }

    public void SetTrianglocalColorNormal()
    {
        for (int i = 0; i < _teeth.Count; i++)
        {
            _teeth[i].color = Color.white;
        }
    }
}
