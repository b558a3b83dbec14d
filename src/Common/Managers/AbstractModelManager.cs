using System;
using System.Collections;
using System.Collections.Generic;
using Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Holds the game's model: the defaults that the modules describe, replaced by the settings
    /// that the server sends as one flat JSON object (key to value).
    /// </summary>
    public abstract class AbstractModelManager : Manager
    {
        public const string MODEL_PATH = "model/getmodel";

        public bool modelDownloaded;
        public PolicyPopupSettings policyPopupSettings;

        protected List<ModelModule> modules;

        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        string downloadError;
        int downloadNumber;

        protected abstract int modelVersion { get; }

        protected abstract List<ModelModule> ConstructModelModules();

        public override void Init()
        {
            base.Init();
            BuildModules();
            Download();
        }

        // The modules anew, with their described defaults: a module fills its lists only once.
        void BuildModules()
        {
            modules = ConstructModelModules();
            modules.Add(policyPopupSettings = new PolicyPopupSettings());

            ModelDescription description = new ModelDescription();
            ModelSettings settings = new ModelSettings(values);
            foreach (ModelModule module in modules)
            {
                module.settings = settings;
                module.FillModelDescription(description);
            }
            foreach (KeyValuePair<string, string> pair in description.defaults)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public virtual bool ModelCheck()
        {
            return modelDownloaded;
        }

        /// <summary>
        /// Drops the answer of any download still under way and starts a new one; the modules are
        /// rebuilt only when its model has come.
        /// </summary>
        public void StopCoroutinesAndDownload()
        {
            Download();
        }

        /// <summary>
        /// Reports the last failed download once; the defaults stay in place.
        /// </summary>
        public void CheckModelDownloadError(Action<string> onError)
        {
            if (downloadError != null)
            {
                string error = downloadError;
                downloadError = null;
                onError(error);
            }
        }

        /// <summary>
        /// After the delay, goes on with the values held so far if no model has come.
        /// </summary>
        public IEnumerator AssumeModelDownloaded(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (!modelDownloaded)
            {
                ApplyModel();
            }
        }

        protected virtual void ModelDownloaded()
        {
            ApplyModel();
        }

        void ApplyModel()
        {
            modelDownloaded = true;
            foreach (ModelModule module in modules)
            {
                module.OnModelDownloaded();
            }
        }

        void Download()
        {
            int number = ++downloadNumber;
            ConnectionInfoManager connection = Get<ConnectionInfoManager>();
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "gamename", connection.gameName },
                { "version", modelVersion },
            };

            SimpleRequestMaker.MakeRequest(connection.homeURL, MODEL_PATH, parameters, result =>
            {
                if (number != downloadNumber)
                {
                    return;
                }
                Dictionary<string, string> received = new Dictionary<string, string>();
                try
                {
                    foreach (JProperty property in JObject.Parse(result.text).Properties())
                    {
                        received[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Formatting.None);
                    }
                }
                catch (JsonException e)
                {
                    OnDownloadError(e.Message);
                    return;
                }
                // Once the modules have had a model, the new one goes to fresh modules.
                if (modelDownloaded)
                {
                    BuildModules();
                }
                foreach (KeyValuePair<string, string> pair in received)
                {
                    values[pair.Key] = pair.Value;
                }
                downloadError = null;
                ModelDownloaded();
            }, error =>
            {
                if (number == downloadNumber)
                {
                    OnDownloadError(error);
                }
            });
        }

        void OnDownloadError(string error)
        {
            Debug.LogError("Model download failed: " + error);
            downloadError = error;
        }
    }
}
