/*
 * Enumerations for a book's content kind and narration language.
 */
using UnityEngine;

namespace ArBookApp
{
    public enum BookType
    {
        ModelOnly,
        ModelWithImage
    }
    public enum LangType
    {
        English,
        Hindi
    }
    
}
