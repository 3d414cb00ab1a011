using System.Collections.Generic;

namespace Engine.Input
{
    /// <summary>
    /// A set of criteria; the context is active while every one of them holds.
    /// </summary>
    public abstract class Context
    {
        public delegate bool CriteriaPredicate();

        private readonly List<CriteriaPredicate> m_criteria = new List<CriteriaPredicate>();

        public void AddCriteria(CriteriaPredicate criterion)
        {
            m_criteria.Add(criterion);
        }

        /// <summary>
        /// Checked afresh on every read; with no criteria the context is always active.
        /// </summary>
        protected bool IsActive
        {
            get { return m_criteria.TrueForAll(criterion => criterion()); }
        }
    }
}
