/*
 * Pairs an entity with two flags, whether it exists and whether it has been modified, both
 * starting false and changed only by callers through the setters. The type parameter needs a
 * public parameterless constructor because each constructor first creates a fresh T.
 */
using System;

namespace Quasaren.Core.Business.Models.Objects
{
    [Serializable]
    public class EntityStatus<T> where T : new()
    {
        private bool _isExist;
        private bool _hasBeenModified;
        private T _entity;

        /// <summary>
        /// constructeur
        /// </summary>
        public EntityStatus()
        {
            _isExist = false;
            _hasBeenModified = false;
            _entity = new T();
        }


        /// <summary>
        /// A new T is built first and then replaced by the argument, so Entity holds exactly what
        /// was passed, including null for a reference type.
        /// </summary>
        public EntityStatus(T entity)
        {
            _isExist = false;
            _hasBeenModified = false;
            _entity = new T();
            Entity = entity;
        }

        public bool IsExist
        {
            get
            {
                return _isExist;
            }
            set
            {
                _isExist = value;
            }
        }

        public bool HasBeenModified
        {
            get
            {
                return _hasBeenModified;
            }
            set
            {
                _hasBeenModified = value;
            }
        }
        public T Entity
        {
            get
            {
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }
    }
}
