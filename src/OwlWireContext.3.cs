#pragma warning disable
#pragma warning disable CS8669 // Nullability annotations in generated code

using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using JalviVan.Application;
using JalviVan.Application.Care;
using JalviVan.Application.Models.Care;
using JalviVan.Application.Models.Gear;
using JalviVan.Application.Models.Journal;

namespace JalviVan.Application
{
    public sealed partial class OwlWireContext : JsonSerializerContext
    {
        /// <summary>
        /// This builds the list metadata for CareCommand. Every list type below follows the same
        /// steps: it checks for a runtime converter first, otherwise it uses a new empty list for
        /// reading and a direct loop for writing.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>> Create_ListCareCommand(JsonSerializerOptions options)
        {
            // A converter registered on the options at runtime for this list type takes
            // precedence. When one is found, the metadata built below is skipped entirely and the
            // custom converter decides the JSON shape.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>>
                {
                    // Used only when reading: each JSON array starts as a new empty list and
                    // elements are appended in document order, so an empty array [] gives an empty
                    // list rather than null.
                    ObjectCreator = () => new global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>(),
                    SerializeHandler = ListCareCommandSerializeHandler
                };
                // The element type is given separately. When reading, each array item is resolved
                // through the element's own type info from the same options.
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>, global::JalviVan.Application.Models.Care.CareCommand>(options, collectionInfo);
                // A null NumberHandling means this list has no setting of its own and inherits the
                // number handling from the options.
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            // This runs on both paths, including when a runtime converter was found, so every type
            // info this method returns is tied back to this context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListCareCommandSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareCommand>? value)
        {
            // A null list is written as the JSON literal null, not as an empty array. An empty
            // list is written as [].
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            // Elements are written in index order, so the array order matches the list order
            // exactly. For a three-item list the output is [a,b,c], with each item written by the
            // element handler.
            for (int i = 0; i < value.Count; i++)
            {
                // Each element goes straight to the element's own handler, so how a null element
                // is written is decided there, not here.
                CareCommandSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>> ListCareProcessSample
        {
            // This is a lazy cache with no lock. Two threads reading it at first use may both call
            // GetTypeInfo, and whichever assignment runs last is the one kept.
            get => _ListCareProcessSample ?? (_ListCareProcessSample = (JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>)));
        }

        /// <summary>
        /// This follows the same pattern as Create_ListCareCommand: a runtime converter on the
        /// options wins, otherwise list metadata is built for CareProcessSample.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>> Create_ListCareProcessSample(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>>
                {
                    ObjectCreator = () => new global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>(),
                    SerializeHandler = ListCareProcessSampleSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>, global::JalviVan.Application.Models.Care.CareProcessSample>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListCareProcessSampleSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::JalviVan.Application.Models.Care.CareProcessSample>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                CareProcessSampleSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>> ListGearEntry
        {
            get => _ListGearEntry ?? (_ListGearEntry = (JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>)));
        }

        /// <summary>
        /// This builds list metadata for GearEntry, deferring to any runtime converter registered
        /// for the list type.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>> Create_ListGearEntry(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>>
                {
                    ObjectCreator = () => new global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>(),
                    SerializeHandler = ListGearEntrySerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>, global::JalviVan.Application.Models.Gear.GearEntry>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListGearEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearEntry>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                GearEntrySerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>> ListGearRecapRow
        {
            get => _ListGearRecapRow ?? (_ListGearRecapRow = (JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>)));
        }

        /// <summary>
        /// This builds list metadata for GearRecapRow. A null list writes null, and elements are
        /// written in index order.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>> Create_ListGearRecapRow(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>>
                {
                    ObjectCreator = () => new global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>(),
                    SerializeHandler = ListGearRecapRowSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>, global::JalviVan.Application.Models.Gear.GearRecapRow>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListGearRecapRowSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::JalviVan.Application.Models.Gear.GearRecapRow>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                GearRecapRowSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>> ListJournalEntry
        {
            get => _ListJournalEntry ?? (_ListJournalEntry = (JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>)));
        }

        /// <summary>
        /// This builds list metadata for JournalEntry, with the same null and ordering rules as the
        /// other lists.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>> Create_ListJournalEntry(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>>
                {
                    ObjectCreator = () => new global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>(),
                    SerializeHandler = ListJournalEntrySerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>, global::JalviVan.Application.Models.Journal.JournalEntry>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListJournalEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalEntry>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                JournalEntrySerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>> ListJournalSummaryItem
        {
            get => _ListJournalSummaryItem ?? (_ListJournalSummaryItem = (JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>)));
        }

        /// <summary>
        /// This builds list metadata for JournalSummaryItem, with the same null and ordering rules
        /// as the other lists.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>> Create_ListJournalSummaryItem(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>>
                {
                    ObjectCreator = () => new global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>(),
                    SerializeHandler = ListJournalSummaryItemSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>, global::JalviVan.Application.Models.Journal.JournalSummaryItem>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListJournalSummaryItemSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::JalviVan.Application.Models.Journal.JournalSummaryItem>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                JournalSummaryItemSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.Collections.Generic.List<string>> ListString
        {
            get => _ListString ?? (_ListString = (JsonTypeInfo<global::System.Collections.Generic.List<string>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<string>)));
        }

        /// <summary>
        /// Strings need no element handler, so the write loop calls the writer directly.
        /// </summary>
        private JsonTypeInfo<global::System.Collections.Generic.List<string>> Create_ListString(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<string>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<string>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<string>> collectionInfo = new JsonCollectionInfoValues<global::System.Collections.Generic.List<string>>
                {
                    ObjectCreator = () => new global::System.Collections.Generic.List<string>(),
                    SerializeHandler = ListStringSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<string>, string>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<string>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Strings are written with the writer's own escaping. A null entry in the list
                // becomes the JSON literal null, and an empty string becomes "".
                writer.WriteStringValue(value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.DateTimeOffset> DateTimeOffset
        {
            get => _DateTimeOffset ?? (_DateTimeOffset = (JsonTypeInfo<global::System.DateTimeOffset>)Options.GetTypeInfo(typeof(global::System.DateTimeOffset)));
        }

        /// <summary>
        /// Value types like this carry no NumberHandling override, because the setting only affects
        /// numeric tokens.
        /// </summary>
        private JsonTypeInfo<global::System.DateTimeOffset> Create_DateTimeOffset(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<System.DateTimeOffset>(options, out JsonTypeInfo<global::System.DateTimeOffset> jsonTypeInfo))
            {
                // Timestamps use the built-in DateTimeOffset converter, which keeps the offset in
                // the text. Reading a value back therefore preserves both the instant and its
                // offset, not just the UTC time.
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset>(options, JsonMetadataServices.DateTimeOffsetConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::System.DateTimeOffset?> NullableDateTimeOffset
        {
            get => _NullableDateTimeOffset ?? (_NullableDateTimeOffset = (JsonTypeInfo<global::System.DateTimeOffset?>)Options.GetTypeInfo(typeof(global::System.DateTimeOffset?)));
        }

        /// <summary>
        /// When a runtime converter is registered for DateTimeOffset? itself, it replaces the
        /// nullable wrapper below.
        /// </summary>
        private JsonTypeInfo<global::System.DateTimeOffset?> Create_NullableDateTimeOffset(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<System.DateTimeOffset?>(options, out JsonTypeInfo<global::System.DateTimeOffset?> jsonTypeInfo))
            {
                // The nullable converter wraps the converter for DateTimeOffset from these
                // options. JSON null maps to a null value, and any other token is handed to the
                // underlying converter, so a runtime converter for DateTimeOffset also applies
                // here.
                JsonConverter converter = JsonMetadataServices.GetNullableConverter<global::System.DateTimeOffset>(options);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset?>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::JalviVan.Application.Care.CarePowerOwnership> CarePowerOwnership
        {
            get => _CarePowerOwnership ?? (_CarePowerOwnership = (JsonTypeInfo<global::JalviVan.Application.Care.CarePowerOwnership>)Options.GetTypeInfo(typeof(global::JalviVan.Application.Care.CarePowerOwnership)));
        }

        /// <summary>
        /// CarePowerOwnership is built through a three-argument constructor rather than property
        /// setters.
        /// </summary>
        private JsonTypeInfo<global::JalviVan.Application.Care.CarePowerOwnership> Create_CarePowerOwnership(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::JalviVan.Application.Care.CarePowerOwnership>(options, out JsonTypeInfo<global::JalviVan.Application.Care.CarePowerOwnership> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::JalviVan.Application.Care.CarePowerOwnership> objectInfo = new JsonObjectInfoValues<global::JalviVan.Application.Care.CarePowerOwnership>
                {
                    // Arguments are handed over by position, so the indices must match the
                    // parameter order declared in CarePowerOwnershipCtorParamInit. If a property
                    // is absent from the JSON, its slot holds that parameter's default, which is
                    // null for a string, and that null is passed to the constructor.
                    ObjectWithParameterizedConstructorCreator = args => new global::JalviVan.Application.Care.CarePowerOwnership((string)args[0], (string)args[1], (string)args[2]),
                    PropertyMetadataInitializer = _ => CarePowerOwnershipPropInit(options),
                    ConstructorParameterMetadataInitializer = CarePowerOwnershipCtorParamInit,
                    SerializeHandler = CarePowerOwnershipSerializeHandler
                };
                // The object info combines creation, property and constructor metadata. Reading
                // goes through the parameterized constructor instead of setting properties on an
                // empty instance.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS8669
#pragma warning restore
