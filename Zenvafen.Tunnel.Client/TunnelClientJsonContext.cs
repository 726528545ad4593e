/*
 * Gives System.Text.Json ready-made metadata for the tunnel poll request, the poll response, a
 * base response model and a wrapper that carries a poll response under Data, plus the bool,
 * byte[], int and string types their properties use. When a serializer bound to this context needs
 * a type, the explicit IJsonTypeInfoResolver.GetTypeInfo maps the exact Type to one of the Create_
 * methods. Each Create_ method first lets a matching converter registered in the options take
 * over; otherwise it builds object metadata from a PropInit property list and a SerializeHandler
 * that writes the properties in a fixed order. The typed properties such as MessageSendPollRequest
 * cache what Options returns, so callers can hand them straight to JsonSerializer. With the
 * default options, JSON names equal the C# property names and output is indented.
 */
#pragma warning disable CS0612, CS0618, CS1591, CS3021, IDE0059, IDE1006, RCS1018, RCS1057, RCS1085, RCS1192

namespace Zenvafen.Tunnel.Client
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using Zenvafen.Tunnel.Shared.Models;

    /// <summary>
    /// Four root types are registered here. The other four (bool, byte[], int, string) get metadata
    /// because properties of the registered types need them. The class implements
    /// IJsonTypeInfoResolver so the options object can ask it directly for metadata. WriteIndented
    /// = true makes the default options produce multi-line JSON.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.42308")]
    [JsonSourceGenerationOptionsAttribute(WriteIndented = true)]
    [JsonSerializableAttribute(typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest))]
    [JsonSerializableAttribute(typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse))]
    [JsonSerializableAttribute(typeof(global::Obvino.Models.Http.ResponseModelBase))]
    [JsonSerializableAttribute(typeof(global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>))]
    public class TunnelClientJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Holds the default settings, where WriteIndented is the only change from a plain
        /// JsonSerializerOptions. Default builds its own copy from it instead of using it directly,
        /// and GeneratedSerializerOptions returns it as the settings the metadata was built for.
        /// </summary>
        private readonly static JsonSerializerOptions s_defaultOptions = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>
        /// Per-instance caches behind the public metadata properties. Each stays null until its
        /// property is first read, then keeps the instance Options returned. If two threads fill
        /// the same field at once, both store metadata from the same Options and the later write
        /// replaces the earlier.
        /// </summary>
        private JsonTypeInfo<bool>? _Boolean;
        private JsonTypeInfo<byte[]>? _ByteArray;
        /// <summary>
        /// Caches the closed wrapper type only; the wrapper with any other Data type has no field,
        /// property or resolver branch here.
        /// </summary>
        private JsonTypeInfo<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>>? _HttpResponseModelMessageSendPollResponse;
        private JsonTypeInfo<global::Obvino.Models.Http.ResponseModelBase>? _ResponseModelBase;
        private JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest>? _MessageSendPollRequest;
        private JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>? _MessageSendPollResponse;
        private JsonTypeInfo<int>? _Int32;
        private JsonTypeInfo<string>? _String;

        private const global::System.Reflection.BindingFlags InstanceMemberBindingFlags = global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic;

        /// <summary>
        /// The singleton instance for the context generated using the default set of <see cref="JsonSerializerOptions"/>.
        /// </summary>
        public static TunnelClientJsonContext Default { get; } = new TunnelClientJsonContext(new JsonSerializerOptions(s_defaultOptions));

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="bool"/>.
        /// </summary>
        public JsonTypeInfo<bool> Boolean => _Boolean ??= (JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool));

        /// <summary>
        /// Called by the resolver for typeof(bool). If a bool converter is registered in
        /// options.Converters it is used. Otherwise the built-in Boolean converter is used, which
        /// reads and writes only JSON true and false. ExpectResponse on the request resolves its
        /// value through this metadata.
        /// </summary>
        private JsonTypeInfo<bool> Create_Boolean(JsonSerializerOptions options)
        {
            // When a custom converter is found, the default below is skipped and the converter's
            // metadata goes straight to tagging and return.
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<bool>(options, JsonMetadataServices.BooleanConverter);
            }
            // Records which resolver produced this metadata. The serializer checks this, together
            // with GeneratedSerializerOptions, before it runs one of this context's
            // SerializeHandler methods.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="byte[]"/>.
        /// </summary>
        public JsonTypeInfo<byte[]> ByteArray => _ByteArray ??= (JsonTypeInfo<byte[]>)Options.GetTypeInfo(typeof(byte[]));

        /// <summary>
        /// byte[] is handled as one value, not as an array of numbers. The built-in ByteArray
        /// converter writes Base64 text, so bytes {1, 2, 3} become "AQID", and reading expects that
        /// same text form. SenderPubKeyBytes on both poll models relies on this.
        /// </summary>
        private JsonTypeInfo<byte[]> Create_ByteArray(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte[]>(options, out JsonTypeInfo<byte[]> jsonTypeInfo))
            {
                // Only reached when no registered converter claims byte[]; a custom one would
                // change how both SenderPubKeyBytes properties look in JSON.
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<byte[]>(options, JsonMetadataServices.ByteArrayConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="global::Obvino.Models.Http.HttpResponseModel&lt;global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse&gt;"/>.
        /// </summary>
        public JsonTypeInfo<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>> HttpResponseModelMessageSendPollResponse
        {
            // The first read goes through Options, which normally calls back into the resolver
            // method below for this exact closed type, so the cast matches. Later reads return the
            // cached field without touching Options.
            get => _HttpResponseModelMessageSendPollResponse ??= (JsonTypeInfo<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>>)Options.GetTypeInfo(typeof(global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>));
        }

        /// <summary>
        /// Only the closed type HttpResponseModel&lt;MessageSendPollResponse&gt; is described here.
        /// A wrapper with another Data type is not matched, because the resolver compares types
        /// exactly. Without a custom converter, the wrapper is treated as an object created through
        /// its parameterless constructor and filled one property at a time.
        /// </summary>
        private JsonTypeInfo<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>> Create_HttpResponseModelMessageSendPollResponse(JsonSerializerOptions options)
        {
            // A converter registered for the whole wrapper would replace the object layout below,
            // including the nested Data handling.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>>(options, out JsonTypeInfo<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>> jsonTypeInfo))
            {
                // ObjectCreator lets deserialization start from an empty instance before setting
                // properties. PropertyMetadataInitializer is a delegate, so the property list is
                // built only when the library first needs it, using the options captured here.
                // ConstructorAttributeProviderFactory looks up the public or non-public
                // parameterless constructor by reflection, and only if its attributes are asked
                // for.
                JsonObjectInfoValues<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>(),
                    SerializeHandler = HttpResponseModelMessageSendPollResponseSerializeHandler,
                    NumberHandling = JsonNumberHandling.Strict,
                    PropertyMetadataInitializer = _ => HttpResponseModelMessageSendPollResponsePropInit(options),
                    ConstructorAttributeProviderFactory = () => typeof(global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>>(options, objectInfo);
                // Clearing the type-level setting after creation hands number handling to
                // JsonSerializerOptions.NumberHandling. A caller whose options allow quoted
                // numbers therefore gets that behaviour for the int properties reached through
                // this type.
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds the four property entries with Data first, because it is declared on the wrapper,
        /// then Status, Message and FriendlyMessage, which the wrapper inherits from
        /// ResponseModelBase. Each entry has a public getter and setter, no custom converter, no
        /// ignore condition and no JsonPropertyName, so each JSON name is the C# name. With the
        /// default options, reading matches names case-sensitively.
        /// </summary>
        private static JsonPropertyInfo[] HttpResponseModelMessageSendPollResponsePropInit(JsonSerializerOptions options)
        {
            // The four slots match info0 through info3 below.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

            // With Converter null, Data is read and written through the MessageSendPollResponse
            // metadata that the options obtain from this same context.
            JsonPropertyInfoValues<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse?> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>)obj).Data,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>)obj).Data = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Data",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>).GetProperty("Data", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // DeclaringType names the base class and the accessors cast to ResponseModelBase. This
            // is how the inherited Status is reached on the wrapper instance.
            JsonPropertyInfoValues<string?> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.ResponseModelBase),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.ResponseModelBase)obj).Status,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.ResponseModelBase)obj).Status = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Status",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetProperty("Status", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            // Message has a nullable setter, so a JSON null stores null on read.
            JsonPropertyInfoValues<string?> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.ResponseModelBase),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.ResponseModelBase)obj).Message,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.ResponseModelBase)obj).Message = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Message",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetProperty("Message", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            // FriendlyMessage follows the same pattern as Message: a nullable string on the base
            // class, reached through a base-class cast.
            JsonPropertyInfoValues<string?> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.ResponseModelBase),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.ResponseModelBase)obj).FriendlyMessage,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.ResponseModelBase)obj).FriendlyMessage = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FriendlyMessage",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetProperty("FriendlyMessage", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes the wrapper without consulting the property list, always in the order Data,
        /// Status, Message, FriendlyMessage. For example, Status "ok" with both messages null gives
        /// {"Data":{...},"Status":"ok","Message":null,"FriendlyMessage":null}. Null strings are
        /// written as JSON null, not left out.
        /// </summary>
        private void HttpResponseModelMessageSendPollResponseSerializeHandler(Utf8JsonWriter writer, global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>? value)
        {
            // A null wrapper becomes the JSON literal null instead of an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The name is written here and the nested handler supplies the value. A null Data
            // therefore comes out as "Data": null through that handler's own null check.
            writer.WritePropertyName(PropName_Data);
            MessageSendPollResponseSerializeHandler(writer, value.Data);
            writer.WriteString(PropName_Status, value.Status);
            writer.WriteString(PropName_Message, value.Message);
            writer.WriteString(PropName_FriendlyMessage, value.FriendlyMessage);

            // Closes the object opened above. Utf8JsonWriter validates nesting by default, so an
            // unbalanced start and end would throw instead of producing JSON.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="global::Obvino.Models.Http.ResponseModelBase"/>.
        /// </summary>
        public JsonTypeInfo<global::Obvino.Models.Http.ResponseModelBase> ResponseModelBase => _ResponseModelBase ??= (JsonTypeInfo<global::Obvino.Models.Http.ResponseModelBase>)Options.GetTypeInfo(typeof(global::Obvino.Models.Http.ResponseModelBase));

        /// <summary>
        /// Uses the same construction as the wrapper, for the base model alone with its three
        /// string properties. ObjectCreator creates a plain ResponseModelBase, so reading into this
        /// type fills that class.
        /// </summary>
        private JsonTypeInfo<global::Obvino.Models.Http.ResponseModelBase> Create_ResponseModelBase(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Obvino.Models.Http.ResponseModelBase>(options, out JsonTypeInfo<global::Obvino.Models.Http.ResponseModelBase> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Obvino.Models.Http.ResponseModelBase> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Obvino.Models.Http.ResponseModelBase(),
                    SerializeHandler = ResponseModelBaseSerializeHandler,
                    NumberHandling = JsonNumberHandling.Strict,
                    PropertyMetadataInitializer = _ => ResponseModelBasePropInit(options),
                    ConstructorAttributeProviderFactory = () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Obvino.Models.Http.ResponseModelBase>(options, objectInfo);
                // As with the wrapper, number handling falls back to the options once the
                // type-level value is cleared.
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds the same three entries that the wrapper lists after Data, in the same order, so
        /// both types read and write Status, Message and FriendlyMessage the same way.
        /// </summary>
        private static JsonPropertyInfo[] ResponseModelBasePropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[3];

            JsonPropertyInfoValues<string?> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.ResponseModelBase),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.ResponseModelBase)obj).Status,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.ResponseModelBase)obj).Status = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Status",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetProperty("Status", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            JsonPropertyInfoValues<string?> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.ResponseModelBase),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.ResponseModelBase)obj).Message,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.ResponseModelBase)obj).Message = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Message",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetProperty("Message", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            JsonPropertyInfoValues<string?> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Obvino.Models.Http.ResponseModelBase),
                Converter = null,
                Getter = static obj => ((global::Obvino.Models.Http.ResponseModelBase)obj).FriendlyMessage,
                Setter = static (obj, value) => ((global::Obvino.Models.Http.ResponseModelBase)obj).FriendlyMessage = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FriendlyMessage",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Obvino.Models.Http.ResponseModelBase).GetProperty("FriendlyMessage", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes the three strings in list order. Only ResponseModelBase members are read, so any
        /// instance passed here is written with exactly Status, Message and FriendlyMessage.
        /// </summary>
        private void ResponseModelBaseSerializeHandler(Utf8JsonWriter writer, global::Obvino.Models.Http.ResponseModelBase? value)
        {
            if (value is null)
            {
                // A null model is written as the JSON literal null; nothing else is emitted for
                // it.
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_Status, value.Status);
            writer.WriteString(PropName_Message, value.Message);
            writer.WriteString(PropName_FriendlyMessage, value.FriendlyMessage);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest"/>.
        /// </summary>
        public JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest> MessageSendPollRequest => _MessageSendPollRequest ??= (JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest>)Options.GetTypeInfo(typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest));

        /// <summary>
        /// Describes the request as ten settable public properties on an object made with its
        /// parameterless constructor. A converter registered for MessageSendPollRequest would
        /// replace this whole layout, including the Base64 form of SenderPubKeyBytes.
        /// </summary>
        private JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest> Create_MessageSendPollRequest(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest>(options, out JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest(),
                    SerializeHandler = MessageSendPollRequestSerializeHandler,
                    NumberHandling = JsonNumberHandling.Strict,
                    PropertyMetadataInitializer = _ => MessageSendPollRequestPropInit(options),
                    ConstructorAttributeProviderFactory = () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds ten entries in declaration order: five strings, the key bytes, three ints and one
        /// bool. Each non-string value resolves through this context: SenderPubKeyBytes through
        /// byte[], MessageNumber, PollingTimeout and ExpectedResponseNumber through int, and
        /// ExpectResponse through bool.
        /// </summary>
        private static JsonPropertyInfo[] MessageSendPollRequestPropInit(JsonSerializerOptions options)
        {
            // The ten slots match info0 through info9 below.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[10];

            // TunnelHashId and the request's other string properties have nullable setters, so a
            // JSON null stores null on read.
            JsonPropertyInfoValues<string?> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).TunnelHashId,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).TunnelHashId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TunnelHashId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("TunnelHashId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // On read, a Base64 JSON string is decoded by the byte[] metadata into a byte array
            // and stored through this setter.
            JsonPropertyInfoValues<byte[]?> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).SenderPubKeyBytes,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).SenderPubKeyBytes = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SenderPubKeyBytes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("SenderPubKeyBytes", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte[]), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            JsonPropertyInfoValues<string?> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).AppName,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).AppName = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AppName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("AppName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            JsonPropertyInfoValues<string?> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).Message,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).Message = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Message",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("Message", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            // Under the default strict number handling, MessageNumber must arrive as a JSON
            // number. 5 sets it to 5, while the quoted "5" fails to read.
            JsonPropertyInfoValues<int> info4 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).MessageNumber,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).MessageNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MessageNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("MessageNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            JsonPropertyInfoValues<string?> info5 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).MessageProtocolVersion,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).MessageProtocolVersion = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MessageProtocolVersion",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("MessageProtocolVersion", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            JsonPropertyInfoValues<string?> info6 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).Direction,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).Direction = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Direction",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("Direction", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

            // PollingTimeout is a plain int with no unit conversion; the number in the JSON is
            // stored as it is.
            JsonPropertyInfoValues<int> info7 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).PollingTimeout,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).PollingTimeout = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PollingTimeout",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("PollingTimeout", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

            JsonPropertyInfoValues<int> info8 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).ExpectedResponseNumber,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).ExpectedResponseNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ExpectedResponseNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("ExpectedResponseNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[8] = JsonMetadataServices.CreatePropertyInfo(options, info8);

            // ExpectResponse requires JSON true or false. A string such as "true" is rejected by
            // the bool converter.
            JsonPropertyInfoValues<bool> info9 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).ExpectResponse,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest)obj).ExpectResponse = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ExpectResponse",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest).GetProperty("ExpectResponse", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[9] = JsonMetadataServices.CreatePropertyInfo(options, info9);

            return properties;
        }

        /// <summary>
        /// Writes all ten properties in list order and never skips nulls or defaults. The ints and
        /// the bool are always written, even when they are 0 or false.
        /// </summary>
        private void MessageSendPollRequestSerializeHandler(Utf8JsonWriter writer, global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest? value)
        {
            if (value is null)
            {
                // A null request is written as the JSON literal null instead of an object.
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_TunnelHashId, value.TunnelHashId);
            // The key bytes are written as Base64 text, where every three bytes become four
            // characters, for example {1, 2, 3} → "AQID". A null array converts to an empty span,
            // so it is written as "" rather than null.
            writer.WriteBase64String(PropName_SenderPubKeyBytes, value.SenderPubKeyBytes);
            writer.WriteString(PropName_AppName, value.AppName);
            writer.WriteString(PropName_Message, value.Message);
            // Numbers are written unquoted; MessageNumber 7 gives "MessageNumber": 7.
            writer.WriteNumber(PropName_MessageNumber, value.MessageNumber);
            writer.WriteString(PropName_MessageProtocolVersion, value.MessageProtocolVersion);
            writer.WriteString(PropName_Direction, value.Direction);
            writer.WriteNumber(PropName_PollingTimeout, value.PollingTimeout);
            writer.WriteNumber(PropName_ExpectedResponseNumber, value.ExpectedResponseNumber);
            writer.WriteBoolean(PropName_ExpectResponse, value.ExpectResponse);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse"/>.
        /// </summary>
        public JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse> MessageSendPollResponse => _MessageSendPollResponse ??= (JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>)Options.GetTypeInfo(typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse));

        /// <summary>
        /// Builds response metadata the same way as the request. The options reuse the
        /// MessageSendPollResponse metadata produced here for the wrapper's Data entry, so a
        /// top-level response and a wrapped one share one layout.
        /// </summary>
        private JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse> Create_MessageSendPollResponse(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>(options, out JsonTypeInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse(),
                    SerializeHandler = MessageSendPollResponseSerializeHandler,
                    NumberHandling = JsonNumberHandling.Strict,
                    PropertyMetadataInitializer = _ => MessageSendPollResponsePropInit(options),
                    ConstructorAttributeProviderFactory = () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds six entries: Message, SenderPubKeyBytes, MessageNumber, MessageProtocolVersion,
        /// Status and ServerProtocolVersion. This Status is the response's own property, separate
        /// from the one the wrapper inherits. Wrapped output therefore carries a Status field at
        /// each of two depths.
        /// </summary>
        private static JsonPropertyInfo[] MessageSendPollResponsePropInit(JsonSerializerOptions options)
        {
            // The six slots match info0 through info5 below.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[6];

            JsonPropertyInfoValues<string?> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).Message,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).Message = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Message",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetProperty("Message", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            JsonPropertyInfoValues<byte[]?> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).SenderPubKeyBytes,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).SenderPubKeyBytes = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SenderPubKeyBytes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetProperty("SenderPubKeyBytes", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte[]), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            JsonPropertyInfoValues<int> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).MessageNumber,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).MessageNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MessageNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetProperty("MessageNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            JsonPropertyInfoValues<string?> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).MessageProtocolVersion,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).MessageProtocolVersion = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MessageProtocolVersion",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetProperty("MessageProtocolVersion", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            JsonPropertyInfoValues<string?> info4 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).Status,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).Status = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Status",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetProperty("Status", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            JsonPropertyInfoValues<string?> info5 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse),
                Converter = null,
                Getter = static obj => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).ServerProtocolVersion,
                Setter = static (obj, value) => ((global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse)obj).ServerProtocolVersion = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ServerProtocolVersion",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse).GetProperty("ServerProtocolVersion", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            return properties;
        }

        /// <summary>
        /// Writes the six properties in list order. It runs both for a top-level
        /// MessageSendPollResponse and nested from the wrapper's handler under "Data".
        /// </summary>
        private void MessageSendPollResponseSerializeHandler(Utf8JsonWriter writer, global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse? value)
        {
            if (value is null)
            {
                // A null response, including a wrapper's null Data, is written as the JSON literal
                // null.
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_Message, value.Message);
            // Same Base64 rule as the request: a null array goes out as "" and not as null.
            writer.WriteBase64String(PropName_SenderPubKeyBytes, value.SenderPubKeyBytes);
            writer.WriteNumber(PropName_MessageNumber, value.MessageNumber);
            writer.WriteString(PropName_MessageProtocolVersion, value.MessageProtocolVersion);
            writer.WriteString(PropName_Status, value.Status);
            writer.WriteString(PropName_ServerProtocolVersion, value.ServerProtocolVersion);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="int"/>.
        /// </summary>
        public JsonTypeInfo<int> Int32 => _Int32 ??= (JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int));

        /// <summary>
        /// Serves MessageNumber, PollingTimeout and ExpectedResponseNumber. The built-in converter
        /// reads only JSON numbers that fit in an int, so a value such as 3000000000 fails to read.
        /// </summary>
        private JsonTypeInfo<int> Create_Int32(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<int>(options, out JsonTypeInfo<int> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<int>(options, JsonMetadataServices.Int32Converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Gets the JsonTypeInfo for <see cref="string"/>.
        /// </summary>
        public JsonTypeInfo<string> String => _String ??= (JsonTypeInfo<string>)Options.GetTypeInfo(typeof(string));

        /// <summary>
        /// Serves every string property on all four models. A string converter registered in
        /// options.Converters would be used for all of them wherever property metadata drives
        /// reading and writing.
        /// </summary>
        private JsonTypeInfo<string> Create_String(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<string>(options, out JsonTypeInfo<string> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<string>(options, JsonMetadataServices.StringConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the settings this context's metadata and handlers were built for. The serializer
        /// compares the runtime options with these before choosing the SerializeHandler methods
        /// over the property metadata.
        /// </summary>
        protected override JsonSerializerOptions GeneratedSerializerOptions { get; } = s_defaultOptions;

        /// <summary>
        /// Property names are encoded once as JSON text and reused by every handler. Names such as
        /// Status and Message are shared across the types that declare them. Each spelling must
        /// match the PropertyName in the PropInit lists, or written JSON would carry names that
        /// reading does not bind.
        /// </summary>
        private static readonly JsonEncodedText PropName_Data = JsonEncodedText.Encode("Data");
        private static readonly JsonEncodedText PropName_Status = JsonEncodedText.Encode("Status");
        private static readonly JsonEncodedText PropName_Message = JsonEncodedText.Encode("Message");
        private static readonly JsonEncodedText PropName_FriendlyMessage = JsonEncodedText.Encode("FriendlyMessage");
        private static readonly JsonEncodedText PropName_TunnelHashId = JsonEncodedText.Encode("TunnelHashId");
        private static readonly JsonEncodedText PropName_SenderPubKeyBytes = JsonEncodedText.Encode("SenderPubKeyBytes");
        private static readonly JsonEncodedText PropName_AppName = JsonEncodedText.Encode("AppName");
        private static readonly JsonEncodedText PropName_MessageNumber = JsonEncodedText.Encode("MessageNumber");
        private static readonly JsonEncodedText PropName_MessageProtocolVersion = JsonEncodedText.Encode("MessageProtocolVersion");
        private static readonly JsonEncodedText PropName_Direction = JsonEncodedText.Encode("Direction");
        private static readonly JsonEncodedText PropName_PollingTimeout = JsonEncodedText.Encode("PollingTimeout");
        private static readonly JsonEncodedText PropName_ExpectedResponseNumber = JsonEncodedText.Encode("ExpectedResponseNumber");
        private static readonly JsonEncodedText PropName_ExpectResponse = JsonEncodedText.Encode("ExpectResponse");
        private static readonly JsonEncodedText PropName_ServerProtocolVersion = JsonEncodedText.Encode("ServerProtocolVersion");

        /// <summary>
        /// Constructor for the typed context.
        /// </summary>
        public TunnelClientJsonContext() : base(null)
        {
        }

        /// <summary>
        /// Constructor for the typed context.
        /// </summary>
        public TunnelClientJsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        /// <summary>
        /// Returns true with value-style metadata when options.Converters holds a converter able to
        /// handle TJsonMetadataType. That type is then read and written entirely by the converter
        /// and no property list is built. Otherwise it returns false with a null out value, and the
        /// calling Create_ method builds its default metadata.
        /// </summary>
        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(JsonSerializerOptions options, out JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            JsonConverter? converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }

            jsonTypeInfo = null;
            return false;
        }

        /// <summary>
        /// Scans options.Converters in list order, and the first converter whose CanConvert accepts
        /// the type wins. If two converters could handle string, the one added earlier is used.
        /// Null entries are skipped by the null-conditional check, and the method returns null when
        /// nothing matches.
        /// </summary>
        private static JsonConverter? GetRuntimeConverterForType(Type type, JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                JsonConverter? converter = options.Converters[i];
                if (converter?.CanConvert(type) == true)
                {
                    // CanConvert has just returned true, so ExpandConverter is told not to ask
                    // again.
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            return null;
        }

        /// <summary>
        /// Turns a registered converter into one usable for the given type. Plain converters pass
        /// through unchanged, while a JsonConverterFactory is asked to create the concrete
        /// converter.
        /// </summary>
        private static JsonConverter ExpandConverter(Type type, JsonConverter converter, JsonSerializerOptions options, bool validateCanConvert = true)
        {
            // Callers that have not checked compatibility themselves get an
            // InvalidOperationException here, rather than a mismatched converter failing later
            // during reading or writing.
            if (validateCanConvert && !converter.CanConvert(type))
            {
                throw new InvalidOperationException(string.Format("The converter '{0}' is not compatible with the type '{1}'.", converter.GetType(), type));
            }

            if (converter is JsonConverterFactory factory)
            {
                converter = factory.CreateConverter(type, options)!;
                // A factory must return a real converter. Null, or another factory, would leave
                // nothing able to handle the type, so both cases throw with the factory's type in
                // the message.
                if (converter is null || converter is JsonConverterFactory)
                {
                    throw new InvalidOperationException(string.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
                }
            }

            return converter;
        }

        /// <inheritdoc/>
        public override JsonTypeInfo? GetTypeInfo(Type type)
        {
            // Answers through Options instead of calling the resolver method directly, so the
            // result is the configured metadata the options hold and cache. TryGetTypeInfo returns
            // false and leaves info null for a type it cannot resolve, so this method returns null
            // instead of throwing.
            Options.TryGetTypeInfo(type, out JsonTypeInfo? info);
            return info;
        }

        /// <inheritdoc/>
        JsonTypeInfo? IJsonTypeInfoResolver.GetTypeInfo(Type type, JsonSerializerOptions options)
        {
            // Matches by exact Type equality, so only eight types get metadata. For example,
            // typeof(MessageSendPollRequest) goes to Create_MessageSendPollRequest, while a
            // subclass, int? or List<string> passes every check and reaches the null return. Each
            // call builds a new instance; keeping one per type is left to the options.
            if (type == typeof(bool))
            {
                return Create_Boolean(options);
            }

            if (type == typeof(byte[]))
            {
                return Create_ByteArray(options);
            }

            // Only this closed generic matches; HttpResponseModel with any other type argument
            // falls through.
            if (type == typeof(global::Obvino.Models.Http.HttpResponseModel<global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>))
            {
                return Create_HttpResponseModelMessageSendPollResponse(options);
            }

            if (type == typeof(global::Obvino.Models.Http.ResponseModelBase))
            {
                return Create_ResponseModelBase(options);
            }

            if (type == typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest))
            {
                return Create_MessageSendPollRequest(options);
            }

            if (type == typeof(global::Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse))
            {
                return Create_MessageSendPollResponse(options);
            }

            if (type == typeof(int))
            {
                return Create_Int32(options);
            }

            if (type == typeof(string))
            {
                return Create_String(options);
            }

            // Null tells the caller this context has no metadata for the requested type.
            return null;
        }
    }
}
#pragma warning restore CS0612, CS0618, CS1591, CS3021, IDE0059, IDE1006, RCS1018, RCS1057, RCS1085, RCS1192
