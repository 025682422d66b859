/*
 * Talks to the content server with GET requests whose query strings are built from AppRoot device
 * data and MagicApplicationSettings URLs. RequestUpdate sends a ping and, until a device id is
 * saved, a device registration. The ping reply is compared with the stored version control id to
 * decide whether to request the full info, whose parsed reply is raised as the base class's
 * update-complete event. Ping and info requests share requestIsFinished, currentRoutine and
 * _timerTimeout, so a timeout can stop the waiting coroutine and offer a retry dialog. Token and
 * metadata sends report only a success flag through their own events.
 */
#define DEBUG_LOG_TIME

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ARM.utils.cron;
using LitJson;
using MagicTV.abstracts.comm;
using MagicTV.globals;
using UnityEngine;

namespace MagicTV.update.comm
{
    public class ServerCommunication : ServerCommunicationAbstract
    {
        /// <summary>
        /// MudaString trims this URL and replaces its $type placeholder in place each time it runs.
        /// </summary>
        public string urlToGetJson;

        /// <summary>
        /// Signature of the metadata-send callbacks; success is true when the request finished
        /// without a transport error, since the reply body is not examined.
        /// </summary>
        public delegate void OnBooleanEventHandler(bool success);

        /// <summary>
        /// Set in Start, so it stays null until this component has started; if several instances
        /// start, the last one wins.
        /// </summary>
        public static ServerCommunication Instance;

        public int delayMilisecondsToDownloadImages;
        /// <summary>
        /// Multicast delegate raised by dispatchResultMeta, once per finished metadata send from
        /// sendTransformInfo or sendVuforiaChromaquiInfo.
        /// </summary>
        protected OnBooleanEventHandler onUpdateMetadataRequestComplete;
        /// <summary>
        /// Shared by ping and info requests: cleared when either starts and set when its reply
        /// arrives, so the timeout callbacks can tell that no reply came.
        /// </summary>
        public bool requestIsFinished = false;

        /// <summary>
        /// Coroutine waiting on the latest ping or info request, kept so a timeout callback can
        /// stop it before it dispatches a late reply.
        /// </summary>
        protected IEnumerator currentRoutine;
        /// <summary>
        /// EasyTimer id of the pending request timeout; each new ping or info request clears it
        /// before arming a new one, so only the latest request's timeout is tracked.
        /// </summary>
        int _timerTimeout;

        public ServerCommunication()
        {
        }

        public void AddUpdateMetadataEventHandler(OnBooleanEventHandler method)
        {
            // Delegate combination, so several handlers can listen and each is called in
            // subscription order.
            this.onUpdateMetadataRequestComplete += method;
        }

        public void RemoveUpdateMetadataEventHandler(OnBooleanEventHandler method)
        {
            this.onUpdateMetadataRequestComplete -= method;
        }

        protected void RaiseUpdateMetadataComplete(bool success)
        {
            // A delegate with no subscribers is null, so the check avoids a NullReferenceException
            // when nobody listens.
            if (this.onUpdateMetadataRequestComplete != null)
            {
                this.onUpdateMetadataRequestComplete(success);
            }
        }

        private void Start()
        {
            Instance = this;
        }

        public override void prepare()
        {
            // Every info reply raised through the base class now also reaches checkImageUpdate;
            // calling prepare twice would subscribe it twice.
            this.AddUpdateRequestCompleteEventHandler(new OnUpdateRequestCompleteEventHandler(this.checkImageUpdate));
            this.RaiseComponentIsReady();
        }

        public override void RequestUpdate()
        {
            // The ping and the registration run as independent coroutines; neither waits for the
            // other, so their replies may arrive in either order.
            this.pingServer();

            RequestRegisterDeviceOnceTime();
        }

        private void RequestRegisterDeviceOnceTime()
        {
            // GetInt returns 0 for a missing key, so a fresh install registers; a saved id above 0
            // skips registration from then on.
            int device_id_saved = PlayerPrefs.GetInt("device_id_saved");
            if( device_id_saved > 0 ) return;

            // Trims urlToRegisterDevice before it is used as the prefix below.
            MudaString();

            MagicTV.vo.request.ServerRequestUpdateVO request = new MagicTV.vo.request.ServerRequestUpdateVO();

            MagicTV.vo.request.ServerRequestParamsDeviceVO param = new MagicTV.vo.request.ServerRequestParamsDeviceVO();
            param.device_id = AppRoot.device_id;
            param.app = MagicApplicationSettings.Instance.app;
            param.connection = AppRoot.connection;
            param.revision = AppRoot.revision;
            param.user_agent = AppRoot.user_agent;
            param.token = AppRoot.device_id;

            request.param = param;
            request.method = "device";

            // Produces ?method=device&jsonrpc=…&id=…& followed by the pairs from ToURLString; the
            // registration URL is then put in front.
            string r = "?method="
                        + request.method + "&jsonrpc="
                        + request.jsonrpc + "&id="
                        + request.id + "&"
                        + param.ToURLString();

            r = MagicApplicationSettings.Instance.urlToRegisterDevice + r;

            Debug.LogError(" @@@@@ REQUEST String = " + r);

            // Constructing WWW starts the download at once and the coroutine only waits for it;
            // unlike ping and info, no timeout guards this request.
            WWW www = new WWW(r);
            StartCoroutine(WaitForRequestDeviceRegister(www));            
        }

        /// <summary>
        /// Strips the MagicTV/ prefix from the user agent and puts the rest into each $type
        /// placeholder, so agent MagicTV/x turns .../$type/... into .../x/.... After the first run
        /// no $type remains, so the later calls made before each request only trim again and change
        /// nothing.
        /// </summary>
        private void MudaString()
        {
            string type = AppRoot.user_agent;
            type = type.Replace("MagicTV/", string.Empty);
            MagicApplicationSettings.Instance.urlToGetInfo = MagicApplicationSettings.Instance.urlToGetInfo.Trim().Replace("$type", type);

            MagicApplicationSettings.Instance.urlToGetPing = MagicApplicationSettings.Instance.urlToGetPing.Trim().Replace("$type", type);
            MagicApplicationSettings.Instance.urlToRegisterDevice = MagicApplicationSettings.Instance.urlToRegisterDevice.Trim();
            this.urlToGetJson = this.urlToGetJson.Trim().Replace("$type", type);
        }

        private IEnumerator WaitForRequestDeviceRegister(WWW www)
        {
            // Yielding a WWW suspends the coroutine until the download finishes, with or without
            // error.
            yield return www;
            dispatchResultDeviceJson(www);    
        }

        private void dispatchResultDeviceJson(WWW www)
        {
            Debug.LogError("Device Registrado, resposta :" + www.text);
            // On a transport error nothing is saved, so the next RequestUpdate registers again.
            if (www.error == null)
            {
                UnityEngine.Debug.LogError(".ping JSON DEVICE result: WWW !: " + www.text);

                try
                {
                    MagicTV.vo.request.ServerRequestMobile result = LitJson.JsonMapper.ToObject<MagicTV.vo.request.ServerRequestMobile>(www.text);
                    // Only an id above 0 stops later registrations; a reply with id 0 is saved,
                    // but RequestRegisterDeviceOnceTime will still register again next time.
                    PlayerPrefs.SetInt("device_id_saved", result.id);
                    // The server id becomes the pin only if DeviceInfo holds no pin yet.
                    commitPin(result.id.ToString());
                }
                catch (LitJson.JsonException exception)
                {
                    UnityEngine.Debug.LogError("ERRO PARSE JSON DEVICE result: WWW !: " + www.text + " >> " + exception.Message);
                }
            }
        }

        private void commitPin(string pin)
        {
            // With no DeviceInfo instance the pin is dropped; an existing non-empty pin is never
            // overwritten.
            if (DeviceInfo.Instance != null)
            {
                string p = DeviceInfo.Instance.getPin();
                if (p == null || p == string.Empty)
                {                    
                    DeviceInfo.Instance.setPin(pin);
                }
            }
        }

        private void checkImageUpdate(MagicTV.vo.RevisionInfoVO revisionInfoVO)
        {
            // The revision info argument is ignored; the check depends only on the current
            // connection type.
            this.doCheckImageUpdate();
        }

        private void doCheckImageUpdate()
        {
            // Off Wi-Fi the method logs and returns at once.
            if (ARM.abstracts.internet.InternetInfoAbstract.isWifi == false)
            {
                UnityEngine.Debug.LogError("Sem wifi não baixa as imagens (e nem confere se tem o que ser baixado)");
                return;
            }
        }


        protected void RaiseUpdateJsonRequestError(string t)
        {
            // Only logs a warning; it does not raise the base class error event.
            UnityEngine.Debug.LogWarning(t);
        }

        protected WWW pingServer()
        {
            // The file defines DEBUG_LOG_TIME, so this call is compiled in, though
            // ARMDebug.LogTime has an empty body.
            ARMDebug.LogTime("ServerCommunication getServerResult  ");

            MagicTV.vo.request.ServerRequestUpdateVO request = new MagicTV.vo.request.ServerRequestUpdateVO();
            request.param = new MagicTV.vo.request.ServerRequestParamsUpdateVO();
            request.param.device_id = AppRoot.device_id;
            request.param.app = MagicApplicationSettings.Instance.app;
            request.param.connection = AppRoot.connection;
            request.param.revision = AppRoot.revision;
            request.param.user_agent = AppRoot.user_agent;
            request.method = "ping";

            string r = "?method="
                        + request.method + "&jsonrpc="
                        + request.jsonrpc + "&id="
                        + request.id + "&"
                        + request.param.ToURLString();

            // Called after the query is built but before the ping URL is read, so the prefix has
            // its $type replaced.
            MudaString();

            r = MagicApplicationSettings.Instance.urlToGetPing + r;

            UnityEngine.Debug.LogError("!!!!!! PING:" + r);

            // Cleared so checkPingTimeoutIsFinished sees this request as pending until
            // dispatchResultPing sets it.
            requestIsFinished = false;

            EasyTimer.ClearInterval( this._timerTimeout );
            // Arms a single timeout of timeoutToleranceMiliseconds after clearing the previous
            // one, so retries from the dialog do not stack timeouts.
            this._timerTimeout = EasyTimer.SetTimeout(checkPingTimeoutIsFinished, MagicApplicationSettings.Instance.timeoutToleranceMiliseconds, string.Empty);

            WWW www = new WWW(r);
            currentRoutine = WaitForRequestPing(www);
            StartCoroutine(currentRoutine);
            
            // RequestUpdate ignores this return value.
            return www;
        }

        private void checkPingTimeoutIsFinished()
        {
            // A reply that was already handled means the timer fired after it, and nothing is
            // done.
            if (requestIsFinished == false)
            {
                if (currentRoutine != null)
                {
                    // Stopping the coroutine keeps a reply that arrives after the timeout from
                    // being dispatched.
                    StopCoroutine(currentRoutine);
                }

                MobileNativeDialog dialog = new MobileNativeDialog("Verifique sua conexão com a internet", "Deseja tentar novamente?", "Sim", "Não");
                // The answer goes to OnDialogPingClose, which retries the ping or reports an
                // error.
                dialog.OnComplete += OnDialogPingClose;

            }
        }

        /// <summary>
        /// YES sends a new ping, which re-arms the timeout; NO raises the base error event; any
        /// other dialog result does nothing.
        /// </summary>
        private void OnDialogPingClose(MNDialogResult obj)
        {
            switch (obj)
            {
                case MNDialogResult.YES:
                    this.pingServer();

                    break;
                case MNDialogResult.NO:
                    RaiseUpdateRequestError(" Timeout PING " + MagicApplicationSettings.Instance.timeoutToleranceMiliseconds);
                    break;
            }
        }

        private IEnumerator WaitForRequestPing(WWW www)
        {
            yield return www;
            dispatchResultPing(www);
        }

        private void dispatchResultPing(WWW www)
        {
            // Set before the error check so a timeout firing later sees the request as answered,
            // whatever the outcome.
            requestIsFinished = true;
            if (www.error == null)
            {
                UnityEngine.Debug.LogWarning(".ping result: WWW !: " + www.text);
                try
                {
                    MagicTV.vo.RevisionInfoPingVO result = LitJson.JsonMapper.ToObject<MagicTV.vo.RevisionInfoPingVO>(www.text);
                    // A parsed reply goes to PingRequestComplete, which decides whether the full
                    // info request follows.
                    this.PingRequestComplete(result);
                }
                catch (LitJson.JsonException)
                {
                    // A malformed ping body ends the update with an error, whereas a parsed reply
                    // that carries an error still falls through to the info request.
                    RaiseUpdateRequestError(".ping parser error");
                }                
            }
            else
            {
                UnityEngine.Debug.LogError("[ SC ] ~~~~  ServerCommunication . dispatchResult WWW PING Error: " + www.error + " > " + www.url);
                
              // The dialog and the error event both happen now, so listeners get the error before
              // the user answers.
              MobileNativeDialog dialog = new MobileNativeDialog("Verifique sua conexão com a internet", "Deseja tentar novamente?", "Sim", "Não");
                dialog.OnComplete += OnDialogResponde;
                UnityEngine.Debug.LogError("Verifique sua conexão com a internet");
                RaiseUpdateRequestError(www.error);
            }
        }

        /// <summary>
        /// YES reloads the current scene, restarting from its beginning; NO raises a second error
        /// after the one dispatchResultPing already raised.
        /// </summary>
        private void OnDialogResponde(MNDialogResult dialogResult)
        {
            switch (dialogResult)
            {
                case MNDialogResult.YES:
                    UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevelName);
                    break;
                case MNDialogResult.NO:
                    RaiseUpdateRequestError(" Timeout UPDATE " + MagicApplicationSettings.Instance.timeoutToleranceMiliseconds);
                    break;
            }
        }

        /// <summary>
        /// A missing or failed ping result still falls through to a full info request. A stored
        /// version of 0 is taken as a first run; a higher server version is set before the
        /// download starts and saved when the update ends without an error. Example: local 5,
        /// server 7 sets 7 and fetches; local 7, server 7 stops here.
        /// </summary>
        private void PingRequestComplete(MagicTV.vo.RevisionInfoPingVO result)
        {
            // The empty branch lets a successful reply continue to the version check below.
            if (result != null && result.error == null)
            {
            }
            else
            {
                this.getServerResult();
                return;
            }

            int localControlVersion = DeviceInfo.Instance.GetCurrentInfoVersionControlId();

            if (localControlVersion == 0)
            {
                DeviceInfo.Instance.SetCurrentInfoVersionControlId(result.result.current);
                this.getServerResult();
                return;
            }

            // An equal or lower server version falls through: local 7 with server 5 does not
            // fetch.
            if (result.result.current > localControlVersion)
            {
                DeviceInfo.Instance.SetCurrentInfoVersionControlId(result.result.current);
                this.getServerResult();
                return;
            }

            // Runs the Wi-Fi check directly, since no info reply will raise the update-complete
            // event on this path.
            this.doCheckImageUpdate();

            // Being up to date is reported through the error event with a message saying nothing
            // is to be downloaded, so listeners must not treat every error as a failure.
            this.RaiseUpdateRequestError("Nada por baixar. Não é um erro. E sim um ping concluído percebendo que está ok.");
        }

        /// <summary>
        /// Reached from PingRequestComplete or the retry dialog; a parsed reply ends in
        /// RaiseUpdateRequestComplete via dispatchResult.
        /// </summary>
        protected WWW getServerResult()
        {
            ARMDebug.LogTime("ServerComunication . antes da requisicao");
            UnityEngine.Debug.LogError("ServerCommunication getServerResult  ");

            // Unlike the ping and device requests, request.method is never assigned here, so the
            // query carries the ServerRequestUpdateVO default.
            MagicTV.vo.request.ServerRequestUpdateVO request = new MagicTV.vo.request.ServerRequestUpdateVO();
            request.param = new MagicTV.vo.request.ServerRequestParamsUpdateVO();
            request.param.device_id = AppRoot.device_id;
            request.param.app = MagicApplicationSettings.Instance.app;
            request.param.connection = AppRoot.connection;
            request.param.revision = AppRoot.revision;
            request.param.user_agent = AppRoot.user_agent;

            string r = "?method="
                        + request.method + "&jsonrpc="
                        + request.jsonrpc + "&id="
                        + request.id + "&"
                        + request.param.ToURLString();

            // Replaces $type in urlToGetInfo before it is used as the prefix.
            MudaString();
            r = MagicApplicationSettings.Instance.urlToGetInfo + r;
            ARMDebug.LogTime("ServerComunication . antes da requisicao");

            UnityEngine.Debug.LogError("!!!!!! REQUEST DE APRESENTAÇÕES " + r);

            requestIsFinished = false;

            EasyTimer.ClearInterval( this._timerTimeout );
            // Same single-timeout pattern as pingServer, but the callback retries this info
            // request instead of the ping.
            this._timerTimeout = EasyTimer.SetTimeout(checkTimeoutIsFinished, MagicApplicationSettings.Instance.timeoutToleranceMiliseconds, string.Empty);

            WWW www = new WWW(r);
            currentRoutine = WaitForRequest(www);
            StartCoroutine(currentRoutine);
            return www;
        }

        private void checkTimeoutIsFinished()
        {
            if (requestIsFinished == false)
            {
                if (currentRoutine != null)
                {
                    StopCoroutine(currentRoutine);
                }                

                // Unlike a failed reply, a timeout raises no error until the user answers;
                // OnDialogClose then retries or reports.
                MobileNativeDialog dialog = new MobileNativeDialog("Verifique sua conexão com a internet", "Deseja tentar novamente?", "Sim", "Não");
                dialog.OnComplete += OnDialogClose;
                UnityEngine.Debug.LogError("Verifique sua conexão com a internet");
            }
        }

        /// <summary>
        /// YES repeats getServerResult with a fresh timeout; NO raises the base error event.
        /// </summary>
        private void OnDialogClose(MNDialogResult obj)
        {
            switch (obj)
            {
                case MNDialogResult.YES:
                    this.getServerResult();

                    break;
                case MNDialogResult.NO:
                    RaiseUpdateRequestError(" Timeout UPDATE " + MagicApplicationSettings.Instance.timeoutToleranceMiliseconds);
                    break;
            }
        }


        private IEnumerator WaitForRequest(WWW www)
        {
            ARMDebug.LogTime("ServerCommunication WaitForRequest ANTES do  yield ");
            yield return www;
            ARMDebug.LogTime("ServerCommunication WaitForRequest DEPOIS do yield ");
            dispatchResult(www);
        }

        private void dispatchResult(WWW www)
        {
            // Marks the request answered first so the pending timeout callback does nothing.
            requestIsFinished = true;
            ARMDebug.LogTime("ServerComunication . depois da requisicao");
            // The body is logged even when the request failed.
            UnityEngine.Debug.LogError("(!) SERVER RESULT: WWW Ok!: " + www.text);

            if (www.error == null)
            {
                ARMDebug.LogTime("ServerCommunication dispatchResult ANTES de parsear o json ");

                try
                {
                    MagicTV.vo.RevisionInfoVO result = LitJson.JsonMapper.ToObject<MagicTV.vo.RevisionInfoVO>(www.text);

                    ARMDebug.LogTime("ServerCommunication dispatchResult DEPOSI de parsear o json ");

                    UnityEngine.Debug.LogError("request json parsed");

                    // Reaches checkImageUpdate through the handler prepare added, plus any other
                    // subscribers of the base event.
                    this.RaiseUpdateRequestComplete(result);
                }
                catch (LitJson.JsonException)
                {
                    UnityEngine.Debug.LogError("json parser error no SERVER RESULT ");
                    this.RaiseUpdateRequestError("parser error");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("[ SC ] ~~~~  ServerCommunication . dispatchResult WWW Error: " + www.error + " > " + www.url);

                // Transport errors are passed on with WWW's own error text and, unlike the ping,
                // without a retry dialog.
                this.RaiseUpdateRequestError(www.error);
            }
        }

        /// <summary>
        /// Sends the token as a metadata pair to urlToGetInfo with method=device; no timeout is
        /// armed, and the outcome arrives only through RaiseUpdateTokenComplete.
        /// </summary>
        public override WWW sendToken(string token)
        {
            MagicTV.vo.request.ServerRequestUpdateVO request = new MagicTV.vo.request.ServerRequestUpdateVO();
            MagicTV.vo.request.ServerMetadataParamsVO param = new MagicTV.vo.request.ServerMetadataParamsVO();
            param.device_id = AppRoot.device_id;
            param.app = MagicApplicationSettings.Instance.app;
            param.connection = AppRoot.connection;
            param.revision = AppRoot.revision;
            param.user_agent = AppRoot.user_agent;
            param.metas.Add(new MagicTV.vo.MetadataVO { key = "token", value = token });

            request.param = param;

            string r = "?method=device&jsonrpc="
                        + request.jsonrpc + "&device_id="
                        + request.id + "&"
                        + request.param.ToURLString();

            MudaString();

            r = MagicApplicationSettings.Instance.urlToGetInfo + r;
            UnityEngine.Debug.LogError(r);
            WWW www = new WWW(r);

            StartCoroutine(WaitForRequestToken(www));

            return www;
        }

        private IEnumerator WaitForRequestToken(WWW www)
        {
            yield return www;
            dispatchResultToken(www);
        }

        public WWW sendTransformInfo(GameObject gm, string bundle_id)
        {
            
            // Returns null without sending when there is no object to read.
            if (gm == null || gm.transform == null) return null;
            MagicTV.vo.request.ServerRequestUpdateVO request = new MagicTV.vo.request.ServerRequestUpdateVO();
            MagicTV.vo.request.ServerMetadataParamsVO param = new MagicTV.vo.request.ServerMetadataParamsVO();
            param.device_id = AppRoot.device_id;
            param.app = MagicApplicationSettings.Instance.app;
            param.connection = AppRoot.connection;
            param.revision = AppRoot.revision;
            param.user_agent = AppRoot.user_agent;
            Vector3 vpos = gm.transform.localPosition;
            // Axes are joined with %7C, the encoded |, using invariant culture: localPosition
            // (1.5, 0, -2) becomes 1.5%7C0%7C-2.
            param.metas.Add(new MagicTV.vo.MetadataVO { key = "TransformPosition", value = vpos.x.ToString(CultureInfo.InvariantCulture) + "%7C" + vpos.y.ToString(CultureInfo.InvariantCulture) + "%7C" + vpos.z.ToString(CultureInfo.InvariantCulture) });

            Vector3 vscal = gm.transform.localScale;
            param.metas.Add(new MagicTV.vo.MetadataVO { key = "TransformScale", value = vscal.x.ToString(CultureInfo.InvariantCulture) + "%7C" + vscal.y.ToString(CultureInfo.InvariantCulture) + "%7C" + vscal.z.ToString(CultureInfo.InvariantCulture) });

            // Euler angles come back in the 0 to 360 range, so a rotation of -90 on y is sent as
            // 270.
            Vector3 vrotat = gm.transform.localRotation.eulerAngles;
            param.metas.Add(new MagicTV.vo.MetadataVO { key = "TransformRotation", value = vrotat.x.ToString(CultureInfo.InvariantCulture) + "%7C" + vrotat.y.ToString(CultureInfo.InvariantCulture) + "%7C" + vrotat.z.ToString(CultureInfo.InvariantCulture) });

            request.param = param;

            // %5B and %5D encode [ and ], giving params[bundle_id]=<bundle_id> ahead of the shared
            // query parts.
            string r = "?method=metadata&params%5Bbundle_id%5D="
                        + bundle_id + "&jsonrpc="
                        + request.jsonrpc + "&id="
                        + request.id + "&"
                        + request.param.ToURLString();

            MudaString();
            r = MagicApplicationSettings.Instance.urlToGetInfo + r;
            UnityEngine.Debug.LogError(r);

            WWW www = new WWW(r);

            StartCoroutine(WaitForRequestMetas(www));

            return www;
        }


        /// <summary>
        /// The four floats are stored under the labels VuforiaChromaKeyConfig returns, in order 1
        /// to 4, with a point as decimal separator whatever the device culture.
        /// </summary>
        public WWW sendVuforiaChromaquiInfo(string material_name, string bundle_id, float float1, float float2, float float3, float float4)
        {

            // A null material name or bundle id returns null without sending anything.
            if (material_name == null || bundle_id == null) return null;
            MagicTV.vo.request.ServerRequestUpdateVO request = new MagicTV.vo.request.ServerRequestUpdateVO();
            MagicTV.vo.request.ServerMetadataParamsVO param = new MagicTV.vo.request.ServerMetadataParamsVO();
            param.device_id = AppRoot.device_id;
            param.app = MagicApplicationSettings.Instance.app;
            param.connection = AppRoot.connection;
            param.revision = AppRoot.revision;
            param.user_agent = AppRoot.user_agent;

            string vcs_name1 = MagicTV.utils.chroma.vuforia.VuforiaChromaKeyConfig.GetLabelFloat1();
            string vcs_name2 = MagicTV.utils.chroma.vuforia.VuforiaChromaKeyConfig.GetLabelFloat2();

            param.metas.Add(new MagicTV.vo.MetadataVO { key = vcs_name1, value = float1.ToString(CultureInfo.InvariantCulture) });
            param.metas.Add(new MagicTV.vo.MetadataVO { key = vcs_name2, value = float2.ToString(CultureInfo.InvariantCulture) });

            string vcs_name3 = MagicTV.utils.chroma.vuforia.VuforiaChromaKeyConfig.GetLabelFloat3();
            string vcs_name4 = MagicTV.utils.chroma.vuforia.VuforiaChromaKeyConfig.GetLabelFloat4();
            
            param.metas.Add(new MagicTV.vo.MetadataVO { key = vcs_name3, value = float3.ToString(CultureInfo.InvariantCulture) });
            param.metas.Add(new MagicTV.vo.MetadataVO { key = vcs_name4, value = float4.ToString(CultureInfo.InvariantCulture) });

            request.param = param;

            string r = "?method=metadata&params%5Bbundle_id%5D="
                        + bundle_id + "&jsonrpc="
                        + request.jsonrpc + "&id="
                        + request.id + "&"
                        + request.param.ToURLString();

            MudaString();
            r = MagicApplicationSettings.Instance.urlToGetInfo + r;
            UnityEngine.Debug.LogError(r);

            WWW www = new WWW(r);

            // Shares WaitForRequestMetas with sendTransformInfo, so both raise the same metadata
            // event and a listener cannot tell which send finished.
            StartCoroutine(WaitForRequestMetas(www));

            return www;
        }


        private IEnumerator WaitForRequestMetas(WWW www)
        {
            yield return www;
            dispatchResultMeta(www);
        }

        private void dispatchResultToken(WWW www)
        {
            // Success means only that no transport error occurred; the reply body is logged but
            // not parsed.
            if (www.error == null)
            {
                UnityEngine.Debug.LogWarning(www.text);

                this.RaiseUpdateTokenComplete(true);
            }
            else
            {
                UnityEngine.Debug.LogError(www.error);
                UnityEngine.Debug.Log(www.error);
                this.RaiseUpdateTokenComplete(false);
            }
        }

        private void dispatchResultMeta(WWW www)
        {
            // Same rule as dispatchResultToken: an error reported inside the reply body still
            // counts as success.
            if (www.error == null)
            {
                UnityEngine.Debug.LogWarning(www.text);
                this.RaiseUpdateMetadataComplete(true);
            }
            else
            {
                UnityEngine.Debug.LogError(www.error);
                UnityEngine.Debug.Log(www.error);
                this.RaiseUpdateMetadataComplete(false);
            }
        }
    }
}
