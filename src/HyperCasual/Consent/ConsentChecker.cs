/*
 * Base checker whose defaults describe a user who needs no consent: always decided, no indicator,
 * and Reset and Init do nothing. Init here never invokes finished.
 */
using UnityEngine;
using System;
namespace HyperCasual.Consent {
    public class ConsentChecker {
        public ConsentChecker() {
        }
        public virtual bool ShouldShowIndicator() {
            return false;
        }
        public virtual bool IsDecided() {
            return true;
        }
        public virtual void Init(Action<bool> finished) {
        }
        public virtual void Reset() {
        }
        public virtual string GetSensitivity() {
            return "abstract";
        }
        public virtual string GetConsent() {
            return "abstract";
        }
    }
}
