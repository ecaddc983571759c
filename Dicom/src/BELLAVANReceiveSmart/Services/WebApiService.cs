/*
 * Client for a logistics web API, built on the fluent RestRequest helpers. Login stores a static
 * Token, which GetShipment and Commit then send as onlineid, so Login has to succeed first.
 * GetShipment returns a shipment and flags it when the server reports it as misdirected.
 * StartTransaction keeps the transaction in CurrentTransaction until Rollback clears it. Commit
 * posts each transaction's data and then uploads its images, raising CommitStateChanged as
 * progress moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PCLStorage;
using Newtonsoft.Json;
using CC.Utilities;
using CC.Utilities.Services;
using Dicom.Express.Services;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    /// <summary>
    /// Filled only by SendCommitStateChanged. CompletionPercentage runs from 0 to 100,
    /// TransactionIndex is 1-based, and OperationsCount is the number of transactions being
    /// committed.
    /// </summary>
    public class CommitStateEventArgs
    {
        public int CompletionPercentage { get; set; }
        public string Message { get; set; }
        public int TransactionIndex { get; set; }
        public int OperationsCount { get; set; }
    }

    /// <summary>
    /// Defines a service that pushes data to and pulls data
    /// from the logistics web service.
    /// </summary>
    public class WebApiService : IService
    {
        #region CommitStateChanged Event
        public event EventHandler<CommitStateEventArgs> CommitStateChanged;

        /// <summary>
        /// Commit passes fractions of 1; they are sent as a rounded percentage from 0 to 100.
        /// </summary>
        private void SendCommitStateChanged(float percent, string message, int transIndex, int total)
        {
            // Raised only when a handler is attached. A 0-based transIndex of 0 is reported as
            // TransactionIndex 1.
            if (CommitStateChanged != null)
                CommitStateChanged(this, new CommitStateEventArgs
                    {
                        CompletionPercentage = (int)Math.Round(percent * 100),
                        Message = message,
                        TransactionIndex = transIndex + 1,
                        OperationsCount = total
                    });
        }
        #endregion

        #region Constants and computed variables.
        /// <summary>
        /// Every call here posts to this one resource and selects the operation with the action
        /// query parameter: login, validateshipment, saveshipment or misdirect.
        /// </summary>
        private const string SHIPMENT_URL = "/247secure/jd_mobile_app.html";

        private const string SERVICE_URL = "https://logistics.example";

        /// <summary>
        /// Gets the base URI for each request.
        /// </summary>
        public string ServiceUrl { get; private set; }

        /// <summary>
        /// Indicates whether a transaction is currently ongoing.
        /// </summary>
        public bool HasActiveTransaction
        {
            get
            {
                // Set by StartTransaction and cleared only by Rollback; Commit leaves it in place.
                return CurrentTransaction != null;
            }
        }

        /// <summary>
        /// Images are posted here as a separate multipart request, after the transaction data.
        /// </summary>
        private const string IMAGE_UPLOAD_URL = "/php/jdship_upload.php";

        /// <summary>
        /// Static, so every instance shares it: Login sets it, and GetShipment and Commit send it
        /// as onlineid. Before a successful Login it is null, and GetQueryParams drops null values,
        /// so onlineid is left out of the query.
        /// </summary>
        public static string Token { get; set; }

        public bool IsOnline
        {
            get
            {
                // Always reports online; nothing is checked.
                return true;
            }

        }

        /// <summary>
        /// Gets or sets the current ongoing transaction.
        /// Until the transaction is committed or rolled back,
        /// the service will continue to update data on the
        /// current transactions, which means the object references
        /// must be the same.
        /// </summary>
        /// <value>The current transaction.</value>
        public ScanTransaction CurrentTransaction { get; set; }
        #endregion

        #region IService implementation
        /// <summary>
        /// Initializes a new instance of the <see cref="Dicom.BELLAVANReceiveSmart.Services.WebApiService"/> class.
        /// </summary>
        /// <param name="serviceUrl">The base URL of the web API</param>
        public WebApiService(string serviceUrl = null)
        {
            // A null argument falls back to SERVICE_URL.
            ServiceUrl = serviceUrl ?? SERVICE_URL;
        }


        /// <summary>
        /// Authenticates the specified agent using the supplied credentials.
        /// </summary>
        /// <returns>The authentication status.</returns>
        /// <param name="username">Username or email.</param>
        /// <param name="password">Password.</param>
        public async Task<Login> Login(string username, string password)
        {
            // The action goes on the query string and the credentials go in the form-encoded body.
            // After reporting a failed read to ServiceErrorListener, ExecuteClean returns null,
            // which leads to the generic exception at the end.
            var res = await RestRequest
                .For(this, ServiceUrl)
                .WithXForm()
                .Post(SHIPMENT_URL)
                .QueryParam("action", "login")
                .BodyParam("username", username)
                .BodyParam("password", password)
                .ExecuteClean<LoginDTO>();

            // The status may be on the top-level DTO or on its Login object.
            var status = ResolveStatus(res, () => res.Login);
            if (status != null)
            {
                if(status.IsOk)
                {
                    // The token is stored only when the response carries a contact; otherwise the
                    // previous Token stays.
                    if(res.IsNotNull() && res.Login.IsNotNull() && res.Login.Contact.IsNotNull())
                        Token = res.Login.Contact.OnlineId;
                    return res.Login;

                }
                // A status that is not OK throws with the server's message.
                throw new ServiceException(status.Message);
            }
            throw new ServiceException("There was a problem with the request, Please try again later");
            
        }

        /// <summary>
        /// Returns the top-level status when present, otherwise the status of the object that inner
        /// returns, otherwise null. inner is only called when top is non-null and has no status, so
        /// a lambda such as () =&gt; res.Login is never run with res null.
        /// </summary>
        private ResponseStatus ResolveStatus(EmptyDTO top, Func<EmptyDTO> inner = null)
        {
            if (top != null)
            {
                if (top.Status != null)
                    return top.Status.ResponseStatus;
                var newTop = default(EmptyDTO);
                if (inner != null)
                {
                    newTop = inner();
                }
                if (newTop != null && newTop.Status != null) 
                    return newTop.Status.ResponseStatus;
            }

            return null;
        }

        /// <summary>
        /// Gets a shipment by probill.
        /// </summary>
        /// <returns>The shipment.</returns>
        /// <param name="probill">Probill or reference number.</param>
        public async Task<Shipment> GetShipment(string probill)
        {
            // The reference number and the token go on the query string; a null probill is dropped
            // by GetQueryParams.
            var res = await RestRequest
                .For(this, ServiceUrl)
                .WithXForm()
                .Post(SHIPMENT_URL)
                .QueryParam("action", "validateshipment")
                .QueryParam("onlineid", Token)
                .QueryParam("refnum", probill)
                .ExecuteClean<ShipmentDTO>();
            
            var status = ResolveStatus(res, () => res.Shipment);
            if (status != null)
            {
                // Misdirected codes are not an error. The shipment comes back flagged, and it gets
                // an empty PieceStatuses dictionary if it had none, so PieceStatuses is never null
                // on a misdirected result.
                if (StatusCode.Misdirected.Contains(status.StatusCode))
                {
                    res.Shipment.IsMisdirected = true;
                    if (res.Shipment.PieceStatuses.IsNull())
                    {
                        res.Shipment.PieceStatuses = new Dictionary<string, string>();
                    }
                    return res.Shipment;
                }
                // The status code is a string compared with the text of StatusCode.Success; any
                // other code throws with the server's message.
                if(status.StatusCode == StatusCode.Success.ToString())
                    return res.Shipment;
                
                throw new ServiceException(status.Message);
            }
            throw new ServiceException("There was a problem with the request, Please try again later");
           
        }

        /// <summary>
        /// Starts a trasaction scan for the specified Shipment.
        /// </summary>
        /// <returns>The scan transaction.</returns>
        /// <param name="sh">Shipment.</param>
        public Task<ScanTransaction> StartTransaction(Shipment sh)
        {
            // Replaces any earlier transaction. The second argument is the negation of
            // IsMisdirected.
            CurrentTransaction = new ScanTransaction(sh, !sh.IsMisdirected);
            return Task.FromResult(CurrentTransaction);
        }

        /// <summary>
        /// Commits the specified transactions.
        /// </summary>
        /// <param name="transactions">Transactions.</param>
        public async Task<ResponseStatus> Commit(List<ScanTransaction> transactions)
        {
            try
            {
                var statuses = new List<ResponseStatus>();
                ResponseStatus status = null;
                var percentage = 0.0f;
                // Each transaction gets an equal 1/total share of the progress. An empty list
                // skips the loop, and statuses.Last() then throws InvalidOperationException.
                var total = transactions.Count();
                var currentIndex = 0;
                var transactionImpact = 1.0f / total;
                foreach (var transaction in transactions)
                {

                    var queryDict = await transaction.ToDict();
                    // Within its share, the data post counts for one fifth and the image upload
                    // for four fifths. With 4 transactions the share is 0.25, the post 0.05 and
                    // the upload 0.2.
                    var postImpact = transactionImpact / 5;
                    var uploadImpact = (4 * transactionImpact) / 5;
                    // Misdirected shipments are saved with the misdirect action, all others with
                    // saveshipment.
                    var act = transaction.Shipment.IsMisdirected ? "misdirect" : "saveshipment";
                    // Local time, formatted as month, day, year, hours, minutes and seconds with
                    // no separators.
                    var loginfo = DateTime.Now.ToString("MMddyyyyHHmmss");
                    var request = RestRequest
                            .For(this, ServiceUrl)
                            .WithXForm()
                            .Post(SHIPMENT_URL)
                            .QueryParam("action", act)
                            .QueryParam("onlineid", Token)
                            .QueryParam("loginfo", loginfo);
                    
                    // Built for every transaction but sent only when the transaction has files.
                    var uploadRequest = RestRequest
                       .For(this, ServiceUrl)
                       .WithMultipartFormData()
                       .Post(IMAGE_UPLOAD_URL);

                    // Every entry from ToDict becomes a query parameter, since this request adds
                    // no body parameters.
                    foreach (var pair in queryDict)
                    {
                        request.QueryParam(pair.Key, pair.Value);

                    }
                    //Posting request
                    SendCommitStateChanged(percentage, "Uploading data", currentIndex, total);
                    // A failed read gives a null response, so ResolveStatus returns null and the
                    // next check throws.
                    var response = await request.ExecuteClean<EmptyDTO>();
                    percentage += postImpact;
                    // With no inner selector, only the top-level status is considered.
                    status = ResolveStatus(response);
                    if (status == null)
                        throw new ServiceException("There was a problem with the request, Please try again later");
                    statuses.Add(status);
                    SendCommitStateChanged(percentage, "Uploading Images", currentIndex, total);
                    if (queryDict.FilesForUpload.Count > 0)
                    {
                        foreach (var item in queryDict.FilesForUpload)
                        {
                            // The stream factory runs only when GetResponseMessage builds the
                            // multipart body. Every file goes under the field name file[] as
                            // image/jpeg, with Item2 as its file name.
                            uploadRequest.AddFile("file[]", () => StreamHelpers.GetFileReadStream(item.Item1), item.Item2, "image/jpeg");
                        }
                        // Progress comes from RestRequest.UploadProgress, summed over all files of
                        // this request. The handler rebuilds percentage from the transaction's
                        // starting point instead of adding to it.
                        uploadRequest.UploadProgressChanged += (s, e) =>
                        {
                            // TransferPercent ranges from 0 to 100. A half-finished upload in the
                            // first of 2 transactions gives 0 + 0.1 + 0.4*0.5 = 0.3.
                            percentage = (currentIndex * transactionImpact) + postImpact + (uploadImpact * e.TransferPercent / 100);
                            SendCommitStateChanged(percentage, "Uploading Images", currentIndex, total);
                        };
                        
                        var uploadResponse = await uploadRequest.ExecuteClean<EmptyDTO>();
                        if(uploadResponse.IsNotNull())
                        {
                            // The upload status is added after the post status, so each
                            // transaction with images contributes two entries.
                            status = uploadResponse.Status.ResponseStatus;
                            statuses.Add(status);
                        }
                        else
                            throw new ServiceException("There was a problem with the request, Please try again later");
                    }


                    currentIndex += 1;
                    // Resets percentage to the exact end of this transaction's share; for example,
                    // 2 of 4 done gives 0.5. Passing currentIndex - 1 keeps the reported
                    // TransactionIndex on the transaction just finished.
                    percentage = currentIndex * transactionImpact;
                    SendCommitStateChanged(percentage, "Transaction completed", currentIndex - 1, total);

                }

                percentage = 1.0f;
                SendCommitStateChanged(percentage, "Upload completed", total - 1, total);
                // Returns the last status that is not OK, or the last status when all are OK.
                return statuses.LastOrDefault(p => !p.IsOk) ?? statuses.Last();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// Rollbacks the transaction.
        /// </summary>
        public Task Rollback()
        {
            // Drops the current transaction without sending anything.
            this.CurrentTransaction = null;
            return Task.FromResult(false);
        }

        #endregion
    }
}
