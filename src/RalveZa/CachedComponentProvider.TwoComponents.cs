/*
 * Finds a T and a U component on this GameObject on first access and keeps each in its own field.
 * A field is looked up again whenever it compares equal to null, and under Unity's null check that
 * also covers a component that was destroyed.
 */
using UnityEngine;

namespace RalveZa
{
    public class CachedComponentProvider<T,U> : MonoBehaviour where T : MonoBehaviour where U : MonoBehaviour
    {
        private T _component;
        private U _component2;
        
        public T component
        {
            get
            {
                if (_component == null)
                {
                    _component = GetComponent<T>();
                }
                return _component;
            }
        }
        
        public U component2
        {
            get
            {
                if (_component2 == null)
                {
                    _component2 = GetComponent<U>();
                }
                return _component2;
            }
        }
    }
}
