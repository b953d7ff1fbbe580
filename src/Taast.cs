/*
 * Editor helper whose context menu copies each reference transform's local position, rotation and
 * scale into the matching BookObject of _book, and renumbers ObjectIds from 1 in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Taast : MonoBehaviour
{
    public ArBookApp.Book _book;
    public List<Sprite> _sprites;

    public List<AudioClip> _Listsd;

    public List<AudioClip> _List1asd;

    public List<Transform> _ModelProp;

    public List<GameObject> _model;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    [ExecuteInEditMode]
    [ContextMenu("TEst")]
    public void CopyModelTransforms()
    {
        // _ModelProp must have at least as many entries as ObjectsPerBook; entries are matched by
        // index.
        for (int i = 0; i < _book.ObjectsPerBook.Count; i++)
        {
            _book.ObjectsPerBook[i].ModelPosition = _ModelProp[i].localPosition;
            _book.ObjectsPerBook[i].InitialModelRotation = _ModelProp[i].localRotation.eulerAngles;
            _book.ObjectsPerBook[i].ModelScale = _ModelProp[i].localScale;
            _book.ObjectsPerBook[i].ObjectId = i + 1;
        }

    }
}
