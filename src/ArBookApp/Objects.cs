/*
 * Data loaded from asset bundles. A Book holds its type, its audio flags and its list of
 * BookObjects. Each BookObject gives a model, a 2D image, English and Hindi clips, and the local
 * position, Euler rotation and scale that BookManager applies when showing it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ArBookApp
{
    public class Book : ScriptableObject
    {
        public int bookID;
        public BookType _bookType;
        public bool EngAudio;
        public bool HindiAudio;

        public List<BookObject> ObjectsPerBook;
    }
}

[System.Serializable]
public class BookObject
{
    public int ObjectId;
    public Sprite _2DImage;
    public GameObject _3DModel;
    public AudioClip _ClipToBePlayedEnglish;
    public AudioClip _ClipToBePlayedHindi;
    public Vector3 ModelPosition;
    public Vector3 InitialModelRotation;
    public Vector3 ModelScale;
}
