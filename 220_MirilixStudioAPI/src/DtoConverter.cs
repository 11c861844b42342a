/*
 * Builds one process-wide set of AutoMapper maps between data-layer records, web requests and
 * responses, and API DTOs, then converts any object into a requested DTO type. The static
 * constructor registers every map on AutoMapper's static Mapper once, before the first instance of
 * the class is created, so each call to Convert sees the full set. Convert adds nothing of its
 * own; the map is chosen by the source object's runtime type and the requested target type. The
 * map set is shared through the static Mapper, so other code using that Mapper sees the same maps.
 */
using AutoMapper;

using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

using System;

namespace Mirilix.Studio.API
{
    public class DtoConverter
    {
        /// <summary>
        /// Runs once per application domain, before the first instance is created. If any
        /// registration here throws, the type fails to initialise, and every later use of
        /// DtoConverter throws TypeInitializationException.
        /// </summary>
        static DtoConverter()
        {
            /*************************************************************************
             * ResponseObjects to DTOs
             *************************************************************************/
            Mapper.CreateMap<Annotation3DView, ThreeDViewDto>().Bidirectional();

            // Several sources map to the same target, and one source can map to several targets.
            // SessionDocumentDto is filled from both SessionDocument and FileProperty, and User
            // feeds both GroupUserDto and UserDto. The target type passed to Convert decides which
            // map is used.
            Mapper.CreateMap<Chat, ChatDto>().Bidirectional();

            Mapper.CreateMap<Configuration, ConfigurationDto>().Bidirectional();

            Mapper.CreateMap<GroupNode, GroupDto>().Bidirectional();

            Mapper.CreateMap<User, GroupUserDto>().Bidirectional();

            Mapper.CreateMap<Markup, SessionMarkupDto>().Bidirectional();

            Mapper.CreateMap<MarkupResource, SessionMarkupResourceDto>().Bidirectional();

            Mapper.CreateMap<Session, SessionDto>().Bidirectional();

            Mapper.CreateMap<SessionAttendee, SessionAttendeeDto>().Bidirectional();

            Mapper.CreateMap<SessionDocument, SessionDocumentDto>().Bidirectional();

            Mapper.CreateMap<AWSAccessKey, AWSAccessKeyDto>().Bidirectional();

            Mapper.CreateMap<S3Object, S3ObjectDto>().Bidirectional();

            Mapper.CreateMap<S3TiledObject, S3TiledObjectDto>().Bidirectional();

            // FileProperty keeps Created and Uploaded as long tick counts, and the DTO exposes
            // them as DateTime. new DateTime(ticks) turns 0 into DateTime.MinValue and throws
            // ArgumentOutOfRangeException for negative counts or counts above
            // DateTime.MaxValue.Ticks. The result has DateTimeKind.Unspecified.
            Mapper.CreateMap<FileProperty, SessionDocumentDto>()
                .ForMember(dest => dest.Created, map => map.MapFrom(src => new DateTime(src.Created)))
                .ForMember(dest => dest.Uploaded, map => map.MapFrom(src => new DateTime(src.Uploaded)));

            // This is the inverse of the map above. Ticks gives back the same count, so a value
            // survives a round trip, but any DateTimeKind on the DTO is lost.
            Mapper.CreateMap<SessionDocumentDto, FileProperty>()
                .ForMember(dest => dest.Created, map => map.MapFrom(src => src.Created.Ticks))
                .ForMember(dest => dest.Uploaded, map => map.MapFrom(src => src.Uploaded.Ticks));

            // Type on the new SessionDto is skipped, so it keeps its default value. The reverse
            // map below is registered on its own and does not skip any member.
            Mapper.CreateMap<SessionNode, SessionDto>().ForMember(src => src.Type, map => map.Ignore());

            Mapper.CreateMap<SessionDto, SessionNode>();

            Mapper.CreateMap<Sequence, SequenceDto>().Bidirectional();

            Mapper.CreateMap<SessionPermissions, SessionPermissionDto>().Bidirectional();
            Mapper.CreateMap<ProjectPermissions, ProjectPermissionDto>().Bidirectional();
            Mapper.CreateMap<Permission, PermissionDto>().Bidirectional();
            Mapper.CreateMap<GroupPermissions, GroupPermissionDto>().Bidirectional();
            Mapper.CreateMap<UserPermissions, UserPermissionDto>().Bidirectional();

            Mapper.CreateMap<ProjectFolderPermissions, ProjectFolderPermissionDto>().Bidirectional();
            Mapper.CreateMap<FolderPermission, FolderPermissionDto>().Bidirectional();
            Mapper.CreateMap<GroupFolderPermissions, GroupFolderPermissionDto>().Bidirectional();
            Mapper.CreateMap<UserFolderPermissions, UserFolderPermissionDto>().Bidirectional();

            Mapper.CreateMap<RestrictedUser, SessionRestrictedUserDto>().Bidirectional();

            /*************************************************************************
             * Web Requests to DTOs
             *************************************************************************/
            Mapper.CreateMap<AccountUpdateDto, UpdateAccountWebRequest>();

            /*************************************************************************
             * Web Responses to DTOs
             *************************************************************************/
            Mapper.CreateMap<GetIdentityResponse, IdentityDto>().Bidirectional();
            // The account's user name becomes the request's Email, so CreateAccountRequest.Email
            // holds whatever the caller sent as UserName.
            Mapper.CreateMap<AccountCreateDto, CreateAccountRequest>()
                .ForMember(dest => dest.Email, map => map.MapFrom(src => src.UserName));

            Mapper.CreateMap<AlertSubjectDataDto, AlertSubjectData>().Bidirectional();
            Mapper.CreateMap<AlertSubjectCreateDto, AlertSubject>().Bidirectional();
            // GroupNames on the DTO is copied into RecipientGroups on the outgoing alert request.
            Mapper.CreateMap<AlertCreateDto, SendAlertRequest>()
                .ForMember(dest => dest.RecipientGroups, map => map.MapFrom(src => src.GroupNames));
            
            Mapper.CreateMap<AlertResponse, AlertDto>().Bidirectional();
            // Three different alert value types all produce the same AlertSubjectDto shape.
            Mapper.CreateMap<SessionAlertValue, AlertSubjectDto>().Bidirectional();
            Mapper.CreateMap<MarkupAlertValue, AlertSubjectDto>().Bidirectional();
            Mapper.CreateMap<AAlertValue, AlertSubjectDto>().Bidirectional();

            Mapper.CreateMap<AlertSubjectUpdateDto, AlertSubjectUpdateData>().Bidirectional();
            Mapper.CreateMap<ThreeDViewCreateDto, Upload3DViewRequest>();
            Mapper.CreateMap<ChatCreateDto, ChatWebRequest>();
            Mapper.CreateMap<ChatResponse, ChatCreateResponseDto>();
            Mapper.CreateMap<UploadMarkupResponse, SessionMarkupCreateResponseDto>();
            Mapper.CreateMap<SessionMarkupCreateDto, UploadMarkupRequest>();
            Mapper.CreateMap<SessionMarkupUpdateDto, UploadMarkupRequest>();
            Mapper.CreateMap<SessionMarkupResourceCreateDto, UploadMarkupResourceRequest>();
            Mapper.CreateMap<SessionCreateDto, CreateSessionWebRequest>();
            Mapper.CreateMap<SessionUpdateDto, UpdateSessionWebRequest>();
            Mapper.CreateMap<SessionData, SessionCreateResponseDto>().Bidirectional();
            Mapper.CreateMap<SessionData, SessionUpdateResponseDto>().Bidirectional();
            Mapper.CreateMap<SessionDocumentCreateDto, UploadFileRequest>();

            Mapper.CreateMap<ProjectCreateDto, CreateProjectRequest>();

            //Responses
            Mapper.CreateMap<Project, ProjectResponseDto>().Bidirectional();
            // Session also maps to SessionDto, and Project maps to both ProjectResponseDto and
            // StatisticsDto. The caller picks the shape through the type argument of Convert.
            Mapper.CreateMap<Session, ProjectSessionsResponseDto>().Bidirectional();
            Mapper.CreateMap<Project, StatisticsDto>().Bidirectional();
            Mapper.CreateMap<ProjectFile, ProjectItemResponseDto>().Bidirectional();
            Mapper.CreateMap<SessionDocument, CheckoutProjectFileToSessionResponseDto>().Bidirectional();
            Mapper.CreateMap<ProjectItemHistory, GetProjectItemHistoryResponseDto>().Bidirectional();
            Mapper.CreateMap<ProjectFolder, ProjectFolderResponseDto>().Bidirectional();
            Mapper.CreateMap<User, UserDto>().Bidirectional();
            Mapper.CreateMap<UserAccessSetting, ProjectAccessResponseDto>().Bidirectional();

            /*************************************************************************
             * Share Link to DTOs
             *************************************************************************/

            Mapper.CreateMap<PublicShareLinkResponse, ShareLinkPublicDto>().Bidirectional();
            // The create and update share-link maps are registered in both directions as separate
            // one-way maps.
            Mapper.CreateMap<CreateShareLinkDto, CreateShareLinkRequest>();
            Mapper.CreateMap<UpdateShareLinkDto, UpdateShareLinkRequest>();
            Mapper.CreateMap<ShareLinkResponse, ShareLinkDto>().Bidirectional();
            Mapper.CreateMap<CreateShareLinkRequest, CreateShareLinkDto>();
            Mapper.CreateMap<UpdateShareLinkRequest, UpdateShareLinkDto>();
        }

        /// <summary>
        /// The new() constraint requires a parameterless target type, but the mapping itself is
        /// done by AutoMapper. If no map exists for the source's runtime type and TTarget,
        /// AutoMapper throws instead of returning a value.
        /// </summary>
        public TTarget Convert<TTarget>(object source) where TTarget : new()
        {
            return Mapper.Map<TTarget>(source);
        }
    }
}
